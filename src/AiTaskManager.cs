/*
 * Picks the target that AiLocomotion chases. A repeating invoke, whose period is drawn once
 * between 0.1 and 0.3 seconds, scans every PhotonPlayerController for the nearest living one other
 * than this bot's own. Non-bots are preferred, and bots are considered only when no non-bot
 * qualifies. Update copies the chosen transform into AiMotion.target each frame while one is set.
 */
using UnityEngine;

public class AiTaskManager : MonoBehaviour
{
    [Header ("References")]
    [SerializeField] private AiLocomotion AiMotion;
    [SerializeField] private PhotonPlayerController _PhotonPlayerController;

    [Header ("Target")]
    [SerializeField] public Transform playerClosetTarget;

    float nearestDistance;
    float distanceToPlayer;

    void Start()
    {
        AiMotion = GetComponent<AiLocomotion>();

        InvokeRepeating ("FindClosetPlayer", 0.1f, Random.Range (0.1f, 0.3f));
    }

    void Update()
    {
        // When a search finds nobody, playerClosetTarget is null and AiMotion.target keeps its
        // previous value.
        if (playerClosetTarget != null) {

            AsignTarget();
        }
    }

    void AsignTarget () {

        AiMotion.target = playerClosetTarget;
    }

    void FindClosetPlayer() {

        CheckPlayers(false);
    }

    void CheckPlayers( bool IncludeBots ) {

        // Because 10000 is the starting nearest distance, players farther away than that are never
        // chosen.
        nearestDistance = 10000;
        playerClosetTarget = null;

        // Obtener todos los scripts de PhotonPlayerController en la escena
        PhotonPlayerController[] players = FindObjectsOfType<PhotonPlayerController>();

        // Iterar a través de cada PhotonPlayerController
        foreach (PhotonPlayerController player in players)
        {
            // Controllers are compared by GameObject name, so any other controller with the same
            // name is skipped too.
            if (player.name != _PhotonPlayerController.name)
            {
                if ((!player._IsBot() || IncludeBots) && player.GetComponentInChildren<Health>().isAlive())
                {

                    distanceToPlayer = Vector3.Distance(transform.position, player.transform.position);

                    // A distance of exactly 0 is excluded. The comparison uses the root's
                    // distance, while the stored distance and the target are taken from child 0.
                    if (distanceToPlayer < nearestDistance && distanceToPlayer > 0) {

                        nearestDistance = Vector3.Distance(transform.position, player.transform.GetChild(0).position);
                        playerClosetTarget = player.transform.GetChild(0);
                    }
                }
            }
        }

        // The second pass includes bots, and it recurses at most once because its IncludeBots is
        // true.
        if (!IncludeBots && playerClosetTarget == null) CheckPlayers(true);
    }
}
