/*
 * Drives a bot each frame when its health reports alive, its controller allows bot control and a
 * target is set. It points a NavMeshAgent at the target, recomputes angle and distance readings,
 * and casts a sight ray. It then either turns along its own recent movement or, once within
 * stopping range, halts and turns toward the target. Movement reaches the character only through
 * the InputReader's Move value, and other components read target and distanceToTarget from here.
 */
using UnityEngine;
using UnityEngine.AI;

public class AiLocomotion : MonoBehaviour
{
    [Header ("Target")]
    public Transform target;
    [SerializeField] private Health _Health;

    [Header ("References")]
    [SerializeField] private PhotonPlayerController _PhotonPlayerController;
    [SerializeField] private NavMeshAgent agent;
    [SerializeField] private InputReader inputReader;
    
    public Transform RayVisionPos, FirePos;

    [Header ("Values")]
    [SerializeField] public float angleToPath;
    [SerializeField] public float angleToTarget;
    [SerializeField] public float angleToTargetVertical;
    [SerializeField] public float angleToTargetDegree;
    [SerializeField] public float distanceToTarget;
    /// <summary>
    /// This margin is added on top of the agent's stoppingDistance. With a stoppingDistance of 0.5
    /// and this at 1, the bot stops once the target is within 1.5 units.
    /// </summary>
    public float distanceToStop = 1;
    [SerializeField] float rotationSpeed = 5;

    Vector3 destinationPath, destinationTarget, destinationTargetVertical;

    [Header ("Properties")]
    public float angleToSeePlayer;

    [Header ("States")]
    public bool canSeeTarget;

    [Header ("Gizmos")]
    public bool velocity;
    public bool desiredVelocity;
    public bool rayToTarget;
    Vector3 _LastPosition;

    [SerializeField] Transform CurrentCam;

    void Start()
    {
        // Start replaces the serialized agent and inputReader with the components found on this
        // same object.
        agent = GetComponent<NavMeshAgent>();
        // Seeding the last position keeps the first frame's displacement from being measured from
        // the world origin.
        _LastPosition = transform.position;

        inputReader = GetComponent<InputReader>();
    }

    void Update()
    {
        // If any condition fails, the agent is stopped and the rest of the frame is skipped,
        // including the write to inputReader.Move.
        if (!_Health.isAlive() || !_PhotonPlayerController.BotControl() || target == null) {

            agent.isStopped = true;
            return;
        }

        agent.isStopped = false;
        agent.destination = target.position;
        // Angles must run before RaycastToPlayer and the distance test, because both read fields
        // that it sets.
        Angles();

        RaycastToPlayer ();

        if (distanceToTarget > agent.stoppingDistance + distanceToStop)
        {
            FallowTarget();
            // Facing a point ahead along last frame's displacement turns the bot toward where it
            // has been moving. The 0.1 scale does not change that direction.
            FaceTarget(transform.position + (transform.position - _LastPosition) * 0.1f);
        }else{

            StopMoving ();
            FaceTarget(target.position);
        }


        // Only the forward axis is driven. For example, a local forward velocity of 3 units per
        // second is clamped to 1, while the X axis is always 0, so turning comes from FaceTarget.
        inputReader.Move = new Vector2 (0, Mathf.Clamp(transform.InverseTransformDirection(agent.velocity).z, -1, 1));
        // This is stored after use, so the next frame's displacement spans exactly one frame.
        _LastPosition = transform.position;
    }

    void Angles(){

        // Adding desiredVelocity to the position and converting the result to local space gives
        // the steering direction relative to the bot's facing.
        destinationPath = transform.InverseTransformPoint(transform.position + agent.desiredVelocity);
        angleToPath = Mathf.Atan2 (destinationPath.x, destinationPath.z);

        destinationTarget = transform.InverseTransformPoint(target.position);
        angleToTarget = Mathf.Atan2 (destinationTarget.x, destinationTarget.z);  

        // The vertical angle is measured from FirePos to a point one unit above the target's
        // origin, using local y against z.
        destinationTargetVertical = FirePos.InverseTransformPoint(target.position + Vector3.up);
        angleToTargetVertical = Mathf.Atan2(destinationTargetVertical.y, destinationTargetVertical.z);

        // For example, a target at local (1, 0, 1) gives Atan2(1, 1), which is 0.785 radians or 45
        // degrees.
        angleToTargetDegree = angleToTarget * Mathf.Rad2Deg;
        distanceToTarget = Vector3.Distance(transform.position, target.position);
    }

    void RaycastToPlayer (){

        // The ray aims one unit above the target's origin, matching the vertical aim point used in
        // Angles.
        Vector3 RayDirection = (target.position + Vector3.up) - RayVisionPos.position;

        RaycastHit hit;

        if (Physics.Raycast (new Ray (RayVisionPos.position, RayDirection), out hit))
        {
            // canSeeTarget becomes true only when the first collider hit is tagged Player and the
            // target lies within angleToSeePlayer degrees on either side. A hit on anything else
            // sets it false, and when nothing is hit it keeps its previous value.
            if (hit.collider.tag == "Player") {

                if (Mathf.Abs (angleToTargetDegree) <= angleToSeePlayer)
                    canSeeTarget = true;
                else canSeeTarget = false;

            }else canSeeTarget = false;
        }
    }

    void FaceTarget(Vector3 destination)
    {     
        Vector3 lookPos = destination - transform.position;
        // Zeroing y restricts the turn to yaw, so the body does not tilt toward targets above or
        // below it.
        lookPos.y = 0;
        Quaternion rotation = Quaternion.LookRotation(lookPos);
        // Slerp by rotationSpeed times deltaTime eases the turn. At 5 and 60 frames per second,
        // each frame covers about 8% of the remaining angle.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, rotationSpeed * Time.deltaTime);
    }
    void FallowTarget() {
    }   
    void StopMoving () {
        inputReader.Move = new Vector2(0,0);
    }
    void LookAtPlayer() {
        inputReader.Rotate = new Vector2(angleToTarget * rotationSpeed * 2, angleToTargetVertical * rotationSpeed * 3);
    }
    /// <summary>
    /// These are editor debug lines, each one switched on by its matching bool field.
    /// </summary>
    void OnDrawGizmos()
    {
        if (velocity) {
            Gizmos.color = Color.yellow;
            Gizmos.DrawLine(transform.position, transform.position + agent.velocity);
        }


        if (desiredVelocity) {
            Gizmos.color = Color.green;
            Gizmos.DrawLine(transform.position, transform.position + agent.desiredVelocity);
        }


        if (rayToTarget) {
            Gizmos.color = Color.red;

            Vector3 RayDirection = (target.position + Vector3.up) - RayVisionPos.position;
            Gizmos.DrawRay (RayVisionPos.position, RayDirection);
        }
    }
}
