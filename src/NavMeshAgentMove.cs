/*
 * Moves a pet with a NavMeshAgent and feeds its animator. Each Update either heads for
 * playerFriend or, after PowerLaunch, holds an attack state. It then updates the distance, the
 * walk and run blends and the MotionSpeed parameter. PowerLaunch and PowerLaunchOver switch
 * between the power speeds and the standard speeds saved in Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]

public class NavMeshAgentMove : MonoBehaviour
{
    NavMeshAgent agent;
    Animator anim;
 
    public ID_Player idPlayer;
    [SerializeField]
    private ArrayList players;
    public float CharacterSpeed = 1.0f;
    public float runSpeedFactor = 1.0f;
    public bool isRunning;
    public bool allwaysRunning;
    public bool canFly;
    /// <summary>
    /// Run blend, 0 to 1, changing at one unit per second.
    /// </summary>
    float lerpRun = 0;
    /// <summary>
    /// Move blend, 0 to 1, changing at two units per second, so it fills in half a second.
    /// </summary>
    float lerp = 0;

    public float distanceToPlayer;
    public float distanceToRun = 8f;
    private bool toFar;

    public Transform target; // Objeto al que pursigue
    public Transform playerFriend; // objeto al que pertenece como pareja
    public Transform testBall;
    

    public bool testTriggerPower;
    public Vector3 powerPos; 
    public bool followPlayer;
    public float speedStandart;
    public float speedNavMeshStandart;
    public float speedPower;
    public float speedNavMeshPower;
    public float testSpeed;
    public float testVel;
    private void Start()
    {
   
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        idPlayer = GetComponent<ID_Player>();
        // Saves the starting speeds so PowerLaunchOver can restore them.
        speedStandart = CharacterSpeed;
        speedNavMeshStandart = agent.speed;
        followPlayer = true;
        FindPartner();
    }

    private void FindPartner()
    {
        // Runs only if a players list is set and no partner was assigned. The player whose
        // ID_Player.ID matches this pet's becomes playerFriend, and the last match wins.
        if (players != null && playerFriend == null)
        {
            foreach (GameObject currentPlayer in players.objectList)
            {
                if(currentPlayer.TryGetComponent(out ID_Player _iDPlayer))
                {
                    if(_iDPlayer.ID == idPlayer.ID)
                        {
                        playerFriend = currentPlayer.transform;
                    }
                }
            }
        }
    }

    private void LerpSpeed()
    {
        // Ramps toward 1 while the agent is farther than its stopping distance, and back to 0 once
        // it arrives.
        if (agent.remainingDistance > agent.stoppingDistance)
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

    private void DistanceToPlayer()
    {
        distanceToPlayer = Vector3.Distance(transform.position, playerFriend.position);
    }
    private void DistanceToRun()
    {
        if (followPlayer)
        {
            // A distance exactly equal to distanceToRun changes nothing, so the previous state
            // holds.
            if (distanceToPlayer > distanceToRun)
            {
                toFar = true;
            }
            if (distanceToPlayer < distanceToRun)
            {
                toFar = false;
            }
        }
        else
        {
            // Out of follow mode, a flying pet clears its flying flag while a ground pet is forced
            // to run.
            if (canFly)
            {
                anim.SetBool("IsFlying", false);
            }
            else
            {
                toFar = true;
            }

        }
    }


    private void Move() //metodo que nos permite mover el agente para seguir al objetivo o ponerlo en idle (Con el uso de las animaciones)
    {
        // A speed of zero also zeroes velocity so the agent stops at once.
        if (agent.speed == 0)
        {
            agent.velocity = Vector3.zero ;
        }
        testSpeed = agent.speed;
        testVel = agent.velocity.magnitude; 
        if (anim != null)
        {
            if (!anim.GetBool("Attack"))
            {
                // MotionSpeed is lerp times a blend from 1 / runSpeedFactor to 1: with
                // runSpeedFactor 2, a walking pet at full move gets 0.5 and a running one gets 1.
                anim.SetFloat("MotionSpeed", Mathf.Lerp(0, Mathf.Lerp(1.0f / runSpeedFactor, 1f, lerpRun), lerp));
            }
            else
            {
                // While attacking, the agent is nearly halted and MotionSpeed is 0; the slow speed
                // stays until PowerLaunchOver restores the standard speed.
                agent.speed = 0.1f;
                agent.velocity = Vector3.zero;
                anim.SetFloat("MotionSpeed", 0);
            }
        }
    }

    private void Running()
    {
        if (isRunning)
        {

            if (lerpRun < 1)
            {
                lerpRun += Time.deltaTime;
            }
            else
            {
                lerpRun = 1;
            }
            if (canFly)
            {
                anim.SetBool("IsFlying", true);
                
            }
        }
        else
        {
           
            if (lerpRun > 0)
            {
                lerpRun -= Time.deltaTime;
            }
            else
            {
                lerpRun = 0;
            }
            if (canFly)
            {
                anim.SetBool("IsFlying", false);

            }
        }
    }

    /// <summary>
    /// Switches to the power speeds and stops following; from the next Update, CheckPosPower sets
    /// the Attack flag each frame.
    /// </summary>
    public void PowerLaunch(Vector3 powerPosLaunch)
    {
     
        agent.speed = speedNavMeshPower;
        CharacterSpeed = speedPower;
        followPlayer = false;
        powerPos = powerPosLaunch;
        if (canFly)
        {
            anim.SetBool("IsFlying", true);

        }
    }
    public void PowerLaunchOver()
    {
        anim.SetBool("Attack", false);
        followPlayer = true; 
        testTriggerPower = false;
        agent.speed = speedNavMeshStandart;
        CharacterSpeed = speedStandart;
    }
    private void CheckPosPower()
    {
        anim.SetBool("Attack", true);
        testTriggerPower = true;

    }
    private void Update()//metodo donde invocamos todos los metodos para que el agente se comporte como queremos
    {
       
        // Syncs the agent's simulated position to the transform, so path planning starts from
        // where the object actually is.
        agent.nextPosition = transform.position; //metodo para asegurarnos que el agente va en la posicion del objeto
        if (followPlayer)
        {
           
            agent.SetDestination(playerFriend.position);
            //players siempre signan la posición del objetivo al que tienen que ir
        }
        else
        {

            CheckPosPower();
        }
        // DistanceToRun runs before DistanceToPlayer, so it uses the distance from the previous
        // frame.
        DistanceToRun();
        DistanceToPlayer();
        LerpSpeed();
        Move();
        Running();
        // allwaysRunning overrides the distance check and keeps the pet running.
        if (!allwaysRunning)
        {
            isRunning = toFar;
        }
        else
        {
            isRunning = true;
        }

    }

}
