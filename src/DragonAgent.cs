/*
 * Sends a NavMeshAgent after the object that shares its ID and picks flying or ground animation by
 * distance. Start finds that object once. Each Update, while it exists, sets the destination,
 * measures the distance, updates the fly flag with hysteresis and eases a 0 to 1 speed value. On
 * the ground that value drives the MotionSpeed parameter, and an Attack bool on the Animator
 * forces MotionSpeed to 0.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(UnityEngine.AI.NavMeshAgent))]
[RequireComponent(typeof(Animator))]
public class DragonAgent : MonoBehaviour
{
    private UnityEngine.Animator anim;
    UnityEngine.AI.NavMeshAgent agent;
    public ID_Player idPlayer;

    [SerializeField] ArrayList players;
    private Vector2 smoothDeltaPosition = Vector2.zero; //old unity
    private Vector2 velocity = Vector2.zero; // old unity

    float lerp;
    public float distanceToStartFly = 8;
    public float distanceToEndFly = 4;
    public float distanceToPlayer;
    private bool toFar;

    public UnityEngine.Transform target;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        idPlayer=GetComponent<ID_Player>();

        // The agent still plans paths, but its simulation no longer moves the transform, so the
        // two positions can drift apart.
        agent.updatePosition = false; // OldUnity
        FindPartner();
    }

    void FindPartner(){
        // If several objects share this ID, the last match becomes target; with none, Update does
        // nothing.
        foreach(GameObject item in players.objectList){
            if(item.TryGetComponent(out ID_Player player)){
                if(player.ID==idPlayer.ID){
                    target=item.transform;
                }
            }
        }
    }

    /// <summary>
    /// Ramps lerp at 2 per second, so going from 0 to 1 takes about half a second; it rises while
    /// the agent is enabled and farther than its stopping distance, and falls otherwise.
    /// </summary>
    void LerpSpeed()
    {
        if (agent.remainingDistance > agent.stoppingDistance && agent.isActiveAndEnabled)
        {
            if (lerp < 1)
            {
                lerp += Time.deltaTime * 2;
            }
            else
            {
                lerp = 1;
            }
        }
        else
        {
            if (lerp > 0)
            {
                lerp -= Time.deltaTime * 2;
            }
            else
            {
                lerp = 0;
            }
        }
    }
    void FollowTarget(UnityEngine.Transform targetToFollow)
    {
        if (target != null) //verificar se o purple ta ativo
        {
            agent.SetDestination(targetToFollow.position);
        }
        else//se n ta ativo manter
        {
            agent.SetDestination(targetToFollow.position);
        }
    }

    public static class AgentTypeID
    {
        /// <summary>
        /// Returns the ID of the first NavMesh agent setting whose name matches exactly, or -1 if
        /// none does.
        /// </summary>
        public static int GetAgenTypeIDByName(string agentTypeName)
        {
            var count = UnityEngine.AI.NavMesh.GetSettingsCount();

            for (var i = 0; i < count; i++)
            {
                int id = UnityEngine.AI.NavMesh.GetSettingsByIndex(i).agentTypeID;
                if (UnityEngine.AI.NavMesh.GetSettingsNameFromID(id) == agentTypeName)
                {
                    return id;
                }
            }
            return -1;
        }
    }

    void DistanceToPlayer()
    {
        distanceToPlayer = Vector3.Distance(transform.position, target.position);
    }
    /// <summary>
    /// The gap between the two thresholds keeps the state stable: with 8 and 4, the agent takes off
    /// beyond 8, stays flying at 6 and lands only below 4, while one that starts at 6 stays on the
    /// ground.
    /// </summary>
    void FlyingState()
    {

        if (distanceToPlayer > distanceToStartFly)
        {

            toFar = true;

        }
        if (distanceToPlayer < distanceToEndFly)
        {

            toFar = false;

        }
        anim.SetBool("IsFlying", toFar);
    }
    public void BreathAction()
    {

        anim.SetTrigger("Breath");

    }
    void MoveOnFloor(){
        if (!anim.GetBool("Attack"))
        {

            // Mathf.Lerp clamps its third argument, so MotionSpeed stays within 0 to 1 even when
            // lerp overshoots for a frame.
            anim.SetFloat("MotionSpeed", Mathf.Lerp(0, 1, lerp));
        }
        else
        {
            anim.SetFloat("MotionSpeed", 0);
        }
    }
    void MoveOnFly(){
        if (!anim.GetBool("Attack"))
        {
            // In flight the speed jumps straight to 1 rather than easing.
            anim.SetFloat("MotionSpeed", 1f);
        }
        else
        {
            anim.SetFloat("MotionSpeed", 0f);
        }
    }

    void Update()
    {
        // With no target the agent keeps its last destination and the animator values are left as
        // they were.
        if (target !=null)
        {
            FollowTarget(target);
            DistanceToPlayer();
            FlyingState();
            LerpSpeed();

            if (toFar)
            {
                MoveOnFly();
            }
            else
            {
                MoveOnFloor();
            }

        }
    }
}
