/*
 * A simple boss that writes currentState into animator bools each frame and looks for the player
 * unless dead. When the player is within detectionRange and a linecast first hits a Player-tagged
 * collider, the boss attacks at most once per attackCooldown. An attack switches to Run, fires
 * Attack1, spawns a flame aimed at the player and sends the NavMeshAgent to the player's position.
 * Within this class, currentState is only ever set to Run.
 */
using UnityEngine;
using UnityEngine.AI;

public class DemoBoss : MonoBehaviour
{
    public float detectionRange = 100f; // Rango de detección del jugador
    public float attackCooldown = 2f; // Tiempo entre ataques
    public GameObject player;
    public GameObject flamePrefab;

    private EnemyState currentState; // Estado actual del enemigo
    private Animator animator;
    private float lastAttackTime;
    private NavMeshAgent navMeshAgent;

    void Start()
    {
        animator = GetComponent<Animator>();
        navMeshAgent = GetComponent<NavMeshAgent>();
        // Because stoppingDistance equals detectionRange, 100 by default, the agent treats any
        // destination within 100 units as already reached.
        navMeshAgent.stoppingDistance = detectionRange;
    }

    void Update()
    {
        switch (currentState)
        {
            case EnemyState.Idle:
                // Idle is the only state that also clears TakingDamage; the other states leave it
                // unchanged.
                animator.SetBool("IsIdle", true);
                animator.SetBool("IsWalking", false);
                animator.SetBool("IsRunning", false);
                animator.SetBool("TakingDamage", false);
                break;
            case EnemyState.Move:
                animator.SetBool("IsIdle", false);
                animator.SetBool("IsWalking", true);
                animator.SetBool("IsRunning", false);
                break;
            case EnemyState.Run:
                animator.SetBool("IsIdle", false);
                animator.SetBool("IsWalking", false);
                animator.SetBool("IsRunning", true);
                break;
            case EnemyState.Dead:
                // The IsDead trigger is set again on every frame that the state is Dead.
                animator.SetTrigger("IsDead");
                break;
        }

        // Lógica para detectar al jugador
        if (currentState != EnemyState.Dead)
        {
            DetectPlayer();
        }
    }

    void DetectPlayer()
    {
        if (Vector3.Distance(transform.position, player.transform.position) <= detectionRange)
        {
            RaycastHit hit;
            // The line runs between the two origins, so any collider hit before the player blocks
            // the attack.
            if (Physics.Linecast(transform.position, player.transform.position, out hit))
            {
                if (hit.collider.CompareTag("Player"))
                {
                    AttackPlayer();
                }
            }
        }
    }

    void AttackPlayer()
    {
        // lastAttackTime starts at 0, so the first attack becomes possible once Time.time reaches
        // attackCooldown, 2 seconds by default.
        if (Time.time - lastAttackTime >= attackCooldown)
        {
            lastAttackTime = Time.time;
            currentState = EnemyState.Run;
            animator.SetTrigger("Attack1");

            // Instanciar la llama y configurar su objetivo
            GameObject flame = Instantiate(flamePrefab, transform.position, Quaternion.identity);
            FlameScript flameScript = flame.GetComponent<FlameScript>();
            // The flame is spawned even if the prefab has no FlameScript; in that case it simply
            // gets no target.
            if (flameScript != null)
            {
                flameScript.SetTarget(player.transform);
            }

            navMeshAgent.SetDestination(player.transform.position);
        }
    }
}
