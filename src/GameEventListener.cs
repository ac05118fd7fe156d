/*
 * Forwards a GameEvent asset's Invoke to an inspector-set UnityEvent. It stays registered from
 * Awake to destruction, so it responds even while disabled; gameEvent must be assigned.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameEventListener : MonoBehaviour
{

    [SerializeField] private GameEvent gameEvent;

    [SerializeField]private  UnityEvent unityEvent;

    private void Awake() {
        gameEvent.Register(this);
    }

    private void OnDestroy() {
        gameEvent.Deregister(this);
    }

    public void RaiseEvent(){
        unityEvent.Invoke();
    }
}
