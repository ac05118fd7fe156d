/*
 * Shared asset holding a set of live GameObjects and a set of listeners; Invoke calls RaiseEvent
 * on every registered ArrayListener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;



[CreateAssetMenu(fileName ="ScriptableObject/ArrayList", menuName = "ScriptableObject/ArrayList", order =0)]
internal class ArrayList : ScriptableObject
{

    /// <summary>
    /// A HashSet, so repeat registrations are ignored and each listener runs once per Invoke;
    /// changing it during Invoke throws because it is being enumerated.
    /// </summary>
    HashSet<ArrayListener> listeners = new HashSet<ArrayListener>();


    public HashSet<GameObject> objectList = new HashSet<GameObject>();
    
    public void Invoke()
    {
        foreach (ArrayListener arrayListener in listeners)
        {
            arrayListener.RaiseEvent();
        }
    }

    public void Register(ArrayListener arrayListener)
    {
        listeners.Add(arrayListener);
    }

    public void Deregister(ArrayListener arrayListener)
    {
        listeners.Remove(arrayListener);
    }

    public void AddObject(GameObject go)
    {
        objectList.Add(go);
    }
    
    public void RemoveObject(GameObject go)
    {
        objectList.Remove(go);
    }
    
}
