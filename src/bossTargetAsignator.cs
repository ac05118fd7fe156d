/*
 * Chooses where and whom the boss targets. A coroutine sets BossMovement.target to the average
 * position of all listed players, then waits before allowing the next recalculation: 5 seconds for
 * the one started in Start, 2 for those started from Update on the Photon master client. Every
 * master frame also writes the nearest living player into bossAttack.closestPlayer.
 */
using System.Collections;
using UnityEngine;

public class bossTargetAsignator : MonoBehaviour
{
    public float anglesTurnThreshold = 70;

    [SerializeField]
    private ArrayList playerList;

    public BossMovement BM;
    public bossAttack BA;
    private bool ready = true;
    public float angle;
    private Transform closetAngle;
    public Vector3 averagePos;

    void Start()
    {
        StartCoroutine(AsignTarget(5));
    }

    void Update()
    {
        if (!Photon.Pun.PhotonNetwork.IsMasterClient)
        {
            return;
        }
        // ready stays false while a coroutine is waiting, so only one recalculation is pending at
        // a time.
        if (ready)
        {
            StartCoroutine(AsignTarget(2));
        }
        BA.closestPlayer = ClosetPlayer();
    }

    IEnumerator AsignTarget(float timeToRecalculate)
    {
        ready = false;
        BM.target = AveragePosPlayer();
        yield return new WaitForSeconds(timeToRecalculate);
        ready = true;
    }

    Transform ClosestAnglePlayers()
    {
        float closest = 1000;
        foreach (GameObject g in playerList.objectList)
        {
            Vector3 direction = g.transform.position - transform.position;
            direction.Normalize();
            float angle = Mathf.Abs(Vector3.SignedAngle(transform.forward, direction, Vector3.up));
            if (angle < closest)
            {
                closest = angle;
                closetAngle = g.transform;
            }
        }
        return closetAngle;
    }

    Vector3 AveragePosPlayer()
    {
        Vector3 sum = Vector3.zero;
        int playerCount = 0;
        foreach (GameObject g in playerList.objectList)
        {
            playerCount++;
            sum = sum + g.transform.position;
        }

        // Players at x 0 and x 10 give a target at x 5. Every listed player counts, alive or not.
        sum = sum / playerCount;
        return sum;
    }

    private Transform closest;

    public Transform ClosetPlayer()
    {
        float closestDistance = 10000.0f;
        // Reset on each call, so null comes back when no living player is within 10000 units;
        // bossAttack uses that null to skip attacking.
        closest = null;
        foreach (GameObject g in playerList.objectList)
        {
            float distance = Vector3.Distance(transform.position, g.transform.position);
            if (distance < closestDistance && g.GetComponent<Health>().isAlive())
            {
                closestDistance = distance;
                closest = g.transform;
            }
        }
        return closest;
    }
}
