/*
 * Moves the boss on the Photon master client: a NavMeshAgent plans the path while the Animator's
 * root motion moves the body. Update steers toward target, or back to centerPoint once the boss is
 * farther out than distanceFromCenterToStop. It also turns the agent's desired velocity and a
 * smoothed heading angle into Animator parameters. OnAnimatorMove then applies the root motion and
 * syncs the agent's position to it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class BossMovement : MonoBehaviour
{
    public bossAttack BA;
    public float distanceFromCenterToStop = 10;
    public float raySize = 10;
    public float moveTolerance = 0.25f;
    public Vector3 target;
    public Animator anim;
    public NavMeshAgent agent;
    public float minDistanceToTurn = 3;
    public float angleToTurn = 90;
    public float speedLerpAngle = 1;
    public Transform centerPoint;

    [SerializeField]
    private float distanceFromCenter;
    private Vector2 SmoothDeltaPosition;
    private Vector2 Velocity;

    [SerializeField]
    private float angulo;

    [SerializeField]
    private float anguloUnlerp;
    private float angleToEdge;
    private float lastDistanceFromCenter;

    void OnAnimatorMove()
    {
        // Horizontal position comes from the animation, but height comes from the agent so the
        // boss stays on the navmesh surface. Writing the result back to agent.nextPosition keeps
        // the agent's simulated position in step, because updatePosition is off.
        Vector3 rootPosition = anim.rootPosition;
        rootPosition.y = agent.nextPosition.y;
        transform.position = rootPosition;
        transform.rotation = anim.rootRotation;

        agent.nextPosition = rootPosition;
    }

    void Awake()
    {
        anim.applyRootMotion = true;
        //Don't update position automatically
        agent.updatePosition = false;
        // Rotation also comes from root motion in OnAnimatorMove, so the agent must not turn the
        // transform itself.
        agent.updateRotation = false;
        enumFinish = true;
    }

    private bool enumFinish = true;

    /// <summary>
    /// Pulses CloseToEdge for 0.1 seconds, then keeps enumFinish false for 10 more seconds so no
    /// new edge stop can start.
    /// </summary>
    IEnumerator StopInEdge()
    {
        enumFinish = false;
        anim.SetBool("CloseToEdge", true);
        yield return new WaitForSeconds(.1f);
        anim.SetBool("CloseToEdge", false);
        yield return new WaitForSeconds(10f);
        enumFinish = true;
    }

    bool lookingToEdge()
    {
        Vector3 direction = centerPoint.position - agent.transform.position;
        angleToEdge = Vector3.SignedAngle(agent.transform.forward, direction, Vector3.up);
        // True when the boss faces away from the center. For example, a center straight behind
        // gives about 180 degrees, and one 160 degrees to either side also passes.
        if (Mathf.Abs(angleToEdge) > 150)
        {
            return true;
        }
        else
            return false;
    }

    void Update()
    {
        // Only the master client runs the agent. On the master, the agent is re-enabled here only
        // while health is above zero; otherwise it keeps whatever enabled state it had.
        if (!Photon.Pun.PhotonNetwork.IsMasterClient)
        {
            agent.enabled = false;
            return;
        }
        else if (GetComponent<bossAttack>().health > 0)
        {
            agent.enabled = true;
        }

        // Reads last frame's distanceFromCenter, which is updated further down. TooFar is true
        // only while the boss is outside the stop radius and closer to the center than it was last
        // frame.
        anim.SetBool(
            "TooFar",
            distanceFromCenter > distanceFromCenterToStop
                && distanceFromCenter
                    > Vector3.Distance(agent.transform.position, centerPoint.position)
        );
        anguloUnlerp = Vector3.SignedAngle(
            agent.transform.forward,
            agent.desiredVelocity,
            Vector3.up
        );
        angulo = Mathf.Lerp(angulo, anguloUnlerp, Time.deltaTime * speedLerpAngle);
        float distanceBetweenBossAndTarget = Vector3.Distance(
            agent.transform.position,
            target
        );
        distanceFromCenter = Vector3.Distance(agent.transform.position, centerPoint.position);
        if (distanceFromCenter > distanceFromCenterToStop)
        {
            if (!anim.GetBool("CloseToEdge") && lookingToEdge() && enumFinish)
            {
                StartCoroutine(StopInEdge());
            }

            agent.SetDestination(centerPoint.position);
        }
        else
        {
            agent.SetDestination(target);
        }


        if (distanceBetweenBossAndTarget > BA.distanceToMove)
        {
            anim.SetBool("canMove", true);
            anim.SetFloat("Vertical", agent.desiredVelocity.magnitude);
        }
        else
        {
            anim.SetBool("canMove", false);
            anim.SetFloat("Vertical", 0.0f);
        }

        // Overrides the Vertical value set just above. Speed is kept only when the desired speed
        // exceeds moveTolerance and the target is farther than minDistanceToTurn.
        if (
            agent.desiredVelocity.magnitude > moveTolerance
            && distanceBetweenBossAndTarget > minDistanceToTurn
            && anim.GetBool("canMove")
        )
        {
            anim.SetFloat("Vertical", agent.desiredVelocity.magnitude);
        }
        else
        {
            anim.SetFloat("Vertical", 0.0f);
        }

        // Turn goes on for angles above angleToTurn or when standing still. It goes off only below
        // 15 degrees while moving; between those bands it keeps its previous value.
        if (Mathf.Abs(angulo) > angleToTurn || !anim.GetBool("canMove"))
        {
            anim.SetBool("Turn", true);
        }
        if (Mathf.Abs(angulo) < 15)
        {
            if (!anim.GetBool("canMove"))
            {
                anim.SetBool("Turn", true);
            }
            else
            {
                anim.SetBool("Turn", false);
            }
        }

        if (Mathf.Abs(angulo) > moveTolerance && Mathf.Abs(angulo) > 10)
        {
            anim.SetBool("endTurn", false);
            // Maps the angle onto a blend value: 14 degrees gives 0.7, and anything past 20
            // degrees saturates at 1 or -1.
            anim.SetFloat("Horizontal", Mathf.Clamp(angulo / 20, -1, 1));
        }
        else
        {
            anim.SetBool("endTurn", true);
            anim.SetFloat("Horizontal", 0.0f);
            anim.SetBool("endTurn", true);
        }
    }
}
