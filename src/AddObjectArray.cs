/*
 * Keeps this object listed in a shared ArrayList asset from Awake until destruction; with no asset
 * assigned it does nothing.
 */
using System.Collections;
using UnityEngine;

public class AddObjectArray : MonoBehaviour
{
    [SerializeField] private ArrayList arrayList;

    private void Awake()
    {
        if (arrayList != null)
        {
            arrayList.AddObject(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (arrayList != null)
        {
            arrayList.RemoveObject(gameObject);
        }
    }
}
