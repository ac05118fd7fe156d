/*
 * Holds two Transform references for other scripts to read; it has no behaviour of its own.
 */
using UnityEngine;

public class TargetHolder : MonoBehaviour
{
    public Transform target;

    public Transform targetLookAt;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
