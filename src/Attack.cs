/*
 * Runs a melee fighter: it finds the object sharing its ID in players.objectList, repeatedly picks
 * the nearest living object with a different ID within distanceToAttack, and repeatedly switches
 * between attacking and idling. CheckPlayerNear and AttackEvent each run on their own
 * InvokeRepeating timer, started in Start right after a first scan. The two timers share state
 * only through the target field. Update turns the body toward target on the horizontal plane, and
 * the agent's stopping distance swaps between attackStopDistance and the value saved at Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Attack : MonoBehaviour
{
    private Animator anim;

    private UnityEngine.AI.NavMeshAgent agent;

    private Health health;

    [SerializeField] private ArrayList players;
    public ID_Player idPlayer;

    /// <summary>
    /// Restored as the stopping distance whenever there is no target or this object is dead; only
    /// read when a NavMeshAgent exists.
    /// </summary>
    private float originalStopDistance;

    [SerializeField] public Transform target;

    /// <summary>
    /// If playerCharacter is at least this far away, CheckPlayerNear clears target so this object
    /// stops fighting.
    /// </summary>
    [SerializeField] private float playerFarDistance = 5f; //represents playerCharachter is far , use ia memory

    [SerializeField] public Transform playerCharacter;
    private float distanceToPlayer;
    /// <summary>
    /// Best distance found so far in the current scan; a candidate must beat it to become target,
    /// and it is set to 100 at the end of every scan.
    /// </summary>
    private float closerPlayer;

    public float distanceToAttack = 3f;
    public float attackStopDistance = 3f;

    public float lookAtSpeed = 1f;

    [SerializeField] private UnityEvent attackEvent;
    [SerializeField] private UnityEvent idleEvent;

    // Start is called before the first frame update
    private void Start()
    {
        anim = GetComponent<Animator>();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        health = GetComponent<Health>();
        idPlayer = GetComponent<ID_Player>();
        if (agent != null)
        {
            originalStopDistance = agent.stoppingDistance;
        }

        FindPartner();
        CheckPlayerNear();

        // Each InvokeRepeating draws its own first delay and interval in 0.75 to 1 s, so the scan
        // and attack timers drift apart instead of firing together.
        InvokeRepeating("CheckPlayerNear", Random.Range(0.75f, 1), Random.Range(0.75f, 1));
        InvokeRepeating("AttackEvent", Random.Range(0.75f, 1), Random.Range(0.75f, 1));
    }

    public void animOfAttackOn()
    {
        if (anim != null)
        {
            anim.SetBool("Attack", true);
        }
    }

    public void animOfAttackOff()
    {
        if (anim != null)
        {
            anim.SetBool("Attack", false);
        }
    }

    /// <summary>
    /// While alive and holding a living target, each tick invokes attackEvent, sets the Attack bool
    /// and shortens the stopping distance; with no target, or when dead, it goes idle and restores
    /// the saved stopping distance.
    /// </summary>
    public void AttackEvent()
    {
        if (!health.isDeath)
        {
            if (target != null)
            {
                if (!target.GetComponent<Health>().isDeath) // attack only if player is alive
                {
                    attackEvent.Invoke(); //make the attack

                    animOfAttackOn();

                    if (agent != null)
                    {
                        agent.stoppingDistance = attackStopDistance; //stop to attack
                    }
                }
            }
            else
            {
                animOfAttackOff();
                idleEvent.Invoke();
                if (agent != null)
                {
                    agent.stoppingDistance = originalStopDistance; //avancea na garra
                }
            }
        }
        else
        {
            animOfAttackOff();
            idleEvent.Invoke();
            if (agent != null)
            {
                agent.stoppingDistance = originalStopDistance; //avancea na garra
            }
        }
    }

    private void FindPartner()
    {
        // If several objects share this ID, the last one in objectList wins; if none does,
        // playerCharacter keeps its Inspector value.
        foreach (GameObject item in players.objectList)
        {
            if (item.TryGetComponent(out ID_Player player))
            {
                if (player.ID == idPlayer.ID)
                {
                    playerCharacter = item.transform;
                }
            }
        }
    }

    /// <summary>
    /// Candidate order does not matter: with distanceToAttack 3 and living opponents at 2.5 and
    /// 1.2, closerPlayer first drops to 2.5, then to 1.2, and the one at 1.2 becomes target. With
    /// no passing candidate, the previous target is kept until the range check below.
    /// </summary>
    public void CheckPlayerNear()
    {
        if (playerCharacter != null)
        {
            distanceToPlayer = Vector3.Distance(transform.position, playerCharacter.position);
            if (distanceToPlayer < playerFarDistance)
            {
                foreach (GameObject item in players.objectList)
                {
                    if (item.TryGetComponent(out ID_Player player))
                    {
                        float distance = Vector3.Distance(item.transform.position, transform.position);
                        if (player.ID != idPlayer.ID && distance < distanceToAttack && !item.GetComponent<Health>().isDeath && distance < closerPlayer)
                        {
                            closerPlayer = distance;
                            target = item.transform;
                        }
                    }
                }
            }
            else //if player is far, make enemy ignore
            {
                target = null;
            }
        }
        else
        {
            // Without a playerCharacter the same candidate filter runs with no distance gate on
            // the partner.
            foreach (GameObject item in players.objectList)
            {
                if (item.TryGetComponent(out ID_Player player))
                {
                    if (player.ID != idPlayer.ID && Vector3.Distance(item.transform.position, transform.position) < distanceToAttack && !item.GetComponent<Health>().isDeath && Vector3.Distance(item.transform.position, transform.position) < closerPlayer)
                    {
                        target = item.transform;
                        closerPlayer = Vector3.Distance(item.transform.position, transform.position);
                    }
                }
            }
        }
        closerPlayer = 100;

        // Drops a target kept from an earlier scan that has moved beyond distanceToAttack, even
        // when no new candidate was found.
        if (target != null) // clean reference if target is out of range
        {
            if (Vector3.Distance(target.transform.position, transform.position) > distanceToAttack)
            {
                target = null;
            }
        }
    }

    private void Update()
    {
        if (!health.isDeath)
        {
            if (target != null)
            {
                Vector3 direction = target.position - transform.position;
                // Zeroing the height difference keeps the turn to yaw only, so the body never
                // tilts toward a higher or lower target.
                direction.y = 0;
                Quaternion targetRotation = Quaternion.LookRotation(direction);
                // Lerp moves a fraction of the remaining angle each frame: at 60 fps with
                // lookAtSpeed 1, about 1.7% per frame, so the turn eases out.
                transform.rotation = Quaternion.Lerp(transform.rotation, targetRotation, Time.deltaTime * lookAtSpeed);
            }
        }
    }
}
