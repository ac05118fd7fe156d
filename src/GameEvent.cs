/*
 * Broadcast asset: listeners register themselves, and Invoke calls RaiseEvent on each one.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName ="ScriptableObject/GameEvent",fileName="EventGame")]
public class GameEvent : ScriptableObject
{
    /// <summary>
    /// Repeat registrations are ignored; adding or removing listeners while Invoke enumerates this
    /// set throws.
    /// </summary>
    HashSet<GameEventListener> listeners = new HashSet<GameEventListener>();

    public void Invoke(){
        foreach (GameEventListener gameEventListener in listeners)
        {
            gameEventListener.RaiseEvent();
        }
    }

   public void Register(GameEventListener gameEventListener){
       listeners.Add(gameEventListener);
   }

   public void Deregister(GameEventListener gameEventListener){
       listeners.Remove(gameEventListener);
   }

}
