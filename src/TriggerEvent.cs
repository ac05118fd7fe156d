/*
 * Starts the boss when a Player-tagged collider enters this trigger, while StartBoss lowers the
 * MoveEvent object and then invokes onPlayerEnter.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerEvent : MonoBehaviour
{
    public UnityEvent onPlayerEnter;
    public BossController bossController;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            bossController.StartBossAction();
        }
    }

    public void StartBoss()
    {
        FindObjectOfType<MoveEvent>().MoveEventAction();
        onPlayerEnter.Invoke();
    }
}
