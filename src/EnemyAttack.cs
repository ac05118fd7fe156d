/*
 * Chooses attacks for a regular enemy on the Photon master client. While canAttack is set, a
 * player inside distanceToAttackMelee drains the melee cooldown and fires a weighted random melee
 * trigger. A player inside distanceToAttackLaunch drains a separate cooldown and fires LaunchRock.
 * Public on/off methods switch each hand's damage collider, and EnemyHealth sets canAttack back to
 * true when a stun ends.
 */
using UnityEngine;

public class EnemyAttack : MonoBehaviour
{
    private EnemyTarget ET;
    private EnemyMove EM;
    private Animator anim;
    public StandardDamageRayCast leftHandCollider;
    public StandardDamageRayCast rightHandCollider;
    public float distanceToAttackMelee = 3.0f;
    public float distanceToAttackLaunch = 8.0f;
    public float currentCoolDown;
    public float currentCoolDownLaunch;
    public float coolDownOfLaunchAttack = 10.0f;
    public float coolDownOfMeleeAttack = 1.5f;
    public float meleeDamage = 10.0f;
    public bool canAttack;

    void Start()
    {
        ET = GetComponent<EnemyTarget>();
        EM = GetComponent<EnemyMove>();
        anim = GetComponent<Animator>();
        // Initial delays before the first melee attack (1 second) and the first launch attack (5
        // seconds).
        currentCoolDown = 1;
        currentCoolDownLaunch = 5;
    }

    void Update()
    {
        if (!Photon.Pun.PhotonNetwork.IsMasterClient)
        {
            return;
        }

        float playerDis = Vector3.Distance(ET.closestPlayer.position, transform.position);
        if (canAttack)
        {
            // Each cooldown ticks only while the player stays in its own distance band. Leaving
            // melee range pauses the melee timer rather than resetting it.
            if (playerDis < distanceToAttackMelee)
            {
                currentCoolDown -= Time.deltaTime;
                if (currentCoolDown <= 0)
                {
                    AttackMelee();
                    currentCoolDown = coolDownOfMeleeAttack;
                }
            }
            else if (playerDis < distanceToAttackLaunch)
            {
                currentCoolDownLaunch -= Time.deltaTime;
                if (currentCoolDownLaunch <= 0)
                {
                    AttackDistance();
                    currentCoolDownLaunch = coolDownOfLaunchAttack;
                }
            }
        }
    }

    public void OnZoneLeft()
    {
        leftHandCollider.SetAttackActive(true);
    }

    public void OffZoneLeft()
    {
        leftHandCollider.SetAttackActive(false);
    }

    public void OnZoneRight()
    {
        rightHandCollider.SetAttackActive(true);
    }

    public void OffZoneRight()
    {
        rightHandCollider.SetAttackActive(false);
    }

    //Casting a launchRock
    private void AttackDistance()
    {
        anim.SetTrigger("LaunchRock");
    }

    //When the Attacks get to the player Unit
    private void AttackMelee()
    {
        switch (RandomAttackNumber())
        {
            case 1:
                anim.SetTrigger("Attack1");
                break;
            case 2:
                anim.SetTrigger("Attack2");
                break;
            case 3:
                anim.SetTrigger("Attack3");
                break;
        }
    }

    private int RandomAttackNumber()
    {
        // Random.Range(0, 100) yields 0 to 99. Values 0-50 pick attack 1 (51%), 51-84 pick attack
        // 2 (34%), and 85-99 pick attack 3 (15%).
        int randomNumber = Random.Range(0, 100);
        if (randomNumber <= 50)
        {
            return 1;
        }
        else if (randomNumber > 50 && randomNumber < 85)
        {
            return 2;
        }
        else if (randomNumber >= 85)
        {
            return 3;
        }
        else
        {
            return 1;
        }
    }
}
