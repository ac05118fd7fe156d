/*
 * Runs its inspector-set UnityEvent when the linked ArrayList is invoked. It registers on every
 * enable but leaves only on destruction, so disabled listeners still respond.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class ArrayListener : MonoBehaviour
{
    
    [SerializeField] private ArrayList arrayList;
    [SerializeField] private UnityEvent unityEvents;

    private void OnEnable() {
        arrayList.Register(this);
    }

    private void OnDestroy() {
        arrayList.Deregister(this);
    }

    public void RaiseEvent()
    {
        unityEvents.Invoke();
    }
}
