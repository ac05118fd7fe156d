using UnityEngine;
using UnityEngine.AI;

public class EnemyMove : MonoBehaviour
{
    NavMeshAgent agent;
    EnemyTarget target;
    public float distanceToDetect = 20;
    [SerializeField]
    EnemyAttack _AttackComponent;
    public Vector3 originPos;
    Animator anim;

    bool stopMoving, animStop;
    float currentTimeIdle;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        target = GetComponent<EnemyTarget>();
        anim = GetComponent<Animator>();
        originPos = transform.position;
        MovingEvent();
    }

    void Update()
    {
        //evitar calcular movimientos, si no eres el master client
        if (!Photon.Pun.PhotonNetwork.IsMasterClient){
            //detener agente si no es el cliente maestro
            agent.enabled=false;
            return;
        }
        //activar si estos pueden moverse
        if (!animStop)
        {
            agent.enabled = true;
        }

        //distancia hacia el player objetivo
        float distanceToPlayer = Vector3.Distance(target.closestPlayer.position, transform.position);

        //Condiciones de control de Attack
        if (_AttackComponent.leftHandCollider.isAttackActive || _AttackComponent.rightHandCollider.isAttackActive)
        {
            //detenerse antes de ponerse a caminar o correr
            agent.SetDestination(transform.position);
        }
        //si estoy quieto por que se acabo el area
        else if (stopMoving)
        {
            //sumar con el tiempo una espera hasta estar estatico
            currentTimeIdle += Time.deltaTime;
            //si estas cerca, y si no se hizo un movimiento extraordinario
            if (distanceToPlayer < distanceToDetect && !animStop)
            {
                MovingEvent();
                //animacion de movimiento
                anim.SetBool("Walk", (agent.remainingDistance > agent.stoppingDistance));
                //hacia el player
                agent.SetDestination(target.closestPlayer.position);
            }
            if (currentTimeIdle > 20){
                anim.SetTrigger("IdleOther");
                currentTimeIdle = 0;
            }
        }
        else
        {
            //si estoy cerca, pero no estoy de apoco
            if (distanceToPlayer < distanceToDetect)
            {
                //animacion de moviento
                anim.SetBool("Walk", (agent.remainingDistance > agent.stoppingDistance));
                //hacia el player
                agent.SetDestination(target.closestPlayer.position);
            }
            else
            {
                //devo regresar a mi lugar base
                backToBase();
            }

        }
    }
    //funcion para regresar a mi lugar
    void backToBase()
    {
        //medir mi distancia con el origen
        float distancia = Vector3.Distance(originPos, transform.position);
        //si aun no llego
        if (distancia > agent.stoppingDistance){
            MovingEvent();
            //anim
            anim.SetBool("Walk", true);
            //moverme
            agent.SetDestination(originPos);
        }
        else
        {
            anim.SetBool("Walk", false);
        }
    }
    public void StopMovingEvent()
    {
        animStop = true;
        stopMoving = true;
        anim.SetBool("Walk", false);
        if (agent.enabled)
        {
            agent.isStopped = stopMoving;
        }
    }
    public void MovingEvent()
    {
        stopMoving = false;
        animStop = false;
        if (agent.enabled)
        {
            agent.isStopped = stopMoving;
        }
    }
}
