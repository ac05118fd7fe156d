/*
 * Runs the boss's attack and damage logic on the Photon master client. Each frame, AttackLoop gets
 * the nearest living player from bossTargetAsignator, counts down a shared cooldown, and picks a
 * melee or ranged attack by distance and facing, sending triggers through bossController. Health
 * picks one of three BossPropieties tiers and re-reads it after every hit, so cooldowns, ranges
 * and stun values change as health falls. At zero health, Die starts the reward and log coroutines
 * and reports the death to MatchManager 2.5 seconds later.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Demo.Connection;
using Photon.Pun;
using UnityEngine;

public class bossAttack : MonoBehaviour
{
    public Animator animator;
    public float maxHealth = 1000.0f;
    public float Level1 = 100.0f;
    public float Level2 = 66.0f;
    public float Level3 = 33.0f;

    public float stunDuration = 10.0f;
    public float meleAtackDistance = 2.0f;
    public float meleAtackAnlge = 50.0f;
    public float attack1Cooldown = 5.0f;
    public float attack2Cooldown = 8.0f;
    public float attack3Cooldown = 12.0f;
    public float meleAttackCooldown = 5.0f;
    public float meleAttackGroundCooldown = 10.0f;
    public float distanceToMove = 40.0f;
    public float stunTolerance = 100;
    public float meleeSimpleAtackDamage = 10.0f;

    [SerializeField]
    private BossPropieties BPEasy;

    [SerializeField]
    private BossPropieties BPMedium;

    [SerializeField]
    private BossPropieties BPHard;

    private readonly Scripts.GAT.GAT gat = new();
    private readonly Scripts.GLOGS.GLOGS glogs = new();
    public RockFallEvent RFE;
    public Transform closestPlayer;
    public float health;
    public bool dead;

    public int rockAmount;

    private bool isStunned;
    public float currentStunTolerance;
    private float currentStunTimer;

    public float damageBufferMax = 50.0f;
    public float currentDamageBuffer;
    private bool canHit = true;
    private bool canAttack;
    private float currentAttackCooldown;

    public int dificultLevel = 0;

    [SerializeField]
    private BossController bossController;

    [SerializeField]
    private bossTargetAsignator bossTargetAsignator;

    private void ReadPropeties(BossPropieties dificulty)
    {
        stunDuration = dificulty.stunDuration;
        stunTolerance = dificulty.stunTolerance;
        attack1Cooldown = dificulty.attack1Cooldown;
        attack2Cooldown = dificulty.attack2Cooldown;
        attack3Cooldown = dificulty.attack3Cooldown;
        meleAttackCooldown = dificulty.meleAttackCooldown;
        meleAttackGroundCooldown = dificulty.meleAttackGroundCooldown;
        distanceToMove = dificulty.distanceToMove;
        meleeSimpleAtackDamage = dificulty.meleeSimpleAtackDamage;
        rockAmount = dificulty.rockAmount;
    }

    void Start()
    {
        var instance = Connection.instance;
        health = maxHealth;
        currentStunTolerance = stunTolerance;
        canAttack = true;
        currentAttackCooldown = 10;
        // Runs after stunTolerance was copied into currentStunTolerance. The tier's stunTolerance
        // therefore becomes only the refill cap, not the starting value.
        SelectLevel();
    }

    void SelectLevel()
    {
        // Tiers are set by fraction of maxHealth. With 1000, above 660 is easy, 331 to 660 is
        // medium, and 330 or less (including negative) is hard.
        if (health > maxHealth * 0.66)
        {
            ReadPropeties(BPEasy);
        }
        else if (health > maxHealth * 0.33 && health <= maxHealth * 0.66)
        {
            ReadPropeties(BPMedium);
        }
        else
        {
            ReadPropeties(BPHard);
        }
    }

    void Update()
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }
        AttackLoop();
    }

    private void AttackLoop()
    {
        if (!dead)
        {
            if (!isStunned)
            {
                if (currentStunTolerance < stunTolerance)
                {
                    currentStunTolerance += Time.deltaTime * 4;
                }

                if (canAttack == true)
                {
                    currentAttackCooldown -= Time.deltaTime;
                    // Refreshed every frame. With no living player, the loop returns before
                    // reaching the cooldown check and the Stund update below.
                    closestPlayer = bossTargetAsignator.ClosetPlayer();
                    if (closestPlayer == null)
                    {
                        return;
                    }

                    // The cooldown keeps dropping below zero until a condition matches;
                    // PerformAttack then resets it.
                    if (currentAttackCooldown <= 0)
                    {
                        float distanceToPlayer = Vector3.Distance(
                            transform.position,
                            closestPlayer.position
                        );
                        if (distanceToPlayer < meleAtackDistance)
                        {
                            if (AngleToObjet(closestPlayer) < meleAtackAnlge) // Melee Attack
                            {
                                PerformAttack(4);
                            }
                            else // Melee Attack 2
                            {
                                PerformAttack(5);
                            }
                        }
                        else if (
                            distanceToPlayer > meleAtackDistance
                            && distanceToPlayer < distanceToMove
                            && AngleToObjet(closestPlayer) < meleAtackAnlge
                        )
                        {
                            // The integer Random.Range excludes 4, so Roar, HornAttack and
                            // RockFall each have a one-in-three chance.
                            int attack = Random.Range(1, 4);
                            PerformAttack(attack);
                        }
                    }
                }
            }
            else
            {
                currentStunTimer -= Time.deltaTime;
                // Linear refill over the stun: with stunDuration 10 and stunTolerance 100, 2.5
                // seconds left gives 75.
                currentStunTolerance =
                    (stunDuration - currentStunTimer) / stunDuration * stunTolerance;
                if (currentStunTimer <= 0)
                {
                    isStunned = false;
                }
            }

            animator.SetBool("Stund", isStunned);
            if (animator.GetBool("Stund"))
            {
                animator.SetBool("Turn", false);
            }
        }
    }

    public void TakeDamage(float damage)
    {
        Debug.Log("damage on boss " + damage);
        health -= damage;
        // Re-reading the tier on every hit overwrites stunTolerance and the cooldown values. A
        // cooldown already counting down keeps its old value until the next attack.
        SelectLevel();
        if (health <= 0 && dead == false)
        {
            Die();
        }
        // Tolerance drops only while the boss is not stunned, so hits during a stun cost health
        // alone.
        if (isStunned == false)
        {
            currentStunTolerance -= damage;
            if (currentStunTolerance <= 0)
            {
                isStunned = true;
                currentStunTimer = stunDuration;
            }
        }
    }

    public void HitCoolDown()
    {
        canHit = true;
    }

    public void DamageAnim(string hitSide)
    {
        // canHit blocks further hit reactions until HitCoolDown runs, and a stunned boss never
        // reacts.
        if (canHit && !isStunned)
        {
            bossController.SetTrigger(hitSide);
            canHit = false;
        }
    }

    /// <summary>
    /// 1.RangeAtack1, 2.RangeAtack2, 3.RangeAtack3, 4.MeleeAttack, 5.MeleeAttackGround
    /// </summary>
    private void PerformAttack(int attackType)
    {
        // Each case sets the shared cooldown to the current tier's value for that attack before
        // triggering it.
        switch (attackType)
        {
            case 1:
                currentAttackCooldown = attack1Cooldown;
                Attack1();
                break;
            case 2:
                currentAttackCooldown = attack2Cooldown;
                Attack2();
                break;
            case 3:
                currentAttackCooldown = attack3Cooldown;
                Attack3();
                break;
            case 4:
                currentAttackCooldown = meleAttackCooldown;
                AttackMele();
                break;
            case 5:
                currentAttackCooldown = meleAttackGroundCooldown;
                MeleeAttackGround();
                break;
        }
    }

    public void Attack1()
    {
        AudioManager.instance.Play("Rugido");
        bossController.SetTrigger("Roar");
    }

    public void Attack2()
    {
        bossController.SetTrigger("HornAttack");
    }

    public void Attack3()
    {
        bossController.SetTrigger("RockFall");
        // Random rock positions and rock choices are generated once here and handed to
        // bossController.BoulderAttack. Attack3Receiver takes the same two list types and passes
        // them to RFE.RockEvent.
        bossController.BoulderAttack(
            RFE.GenerateRandomPositions(rockAmount),
            RFE.GenerateRandomRocks(rockAmount)
        );
    }

    public void Attack3Receiver(List<Vector3> generatedPos, List<int> generatedRocks)
    {
        RFE.RockEvent(generatedPos, generatedRocks);
    }

    public void AttackMele()
    {
        bossController.SetTrigger("MeleeAttack");
    }

    public void MeleeAttackGround()
    {
        bossController.SetTrigger("MeleeAttackGround");
    }

    private void Die()
    {
        // ReportBossDeath is invoked by its method name 2.5 seconds later, so renaming that method
        // breaks the call without any build error.
        Invoke("ReportBossDeath", 2.5f);
        bossController.SetTrigger("Dead");
        // Both coroutines use the address stored under the MyAddress PlayerPrefs key. dead is set
        // afterwards, and it stops AttackLoop and any repeat call to Die.
        StartCoroutine(gat.MakeAssetTxn(10, 1229820904, PlayerPrefs.GetString("MyAddress")));
        StartCoroutine(
            glogs.LogActionRoutine(
                PlayerPrefs.GetString("MyAddress"),
                "You defeated the BOSS and received Hero Coin"
            )
        );
        dead = true;
    }

    private void ReportBossDeath()
    {
        FindObjectOfType<MatchManager>().CheckMatchBossDied();
    }

    float AngleToObjet(Transform target)
    {
        Vector3 direction = target.position - transform.position;
        direction.Normalize();
        // Absolute yaw angle, 0 to 180, from forward to the target, ignoring height.
        return Mathf.Abs(Vector3.SignedAngle(transform.forward, direction, Vector3.up));
    }
}
