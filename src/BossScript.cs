/*
 * Runs a boss loop with no network check. It counts down an attack cooldown and picks a melee or
 * ranged attack from the closest player's distance and facing angle, firing Animator triggers.
 * Damage lowers both health and stun tolerance; when tolerance empties, the boss is stunned, stops
 * attacking, and the tolerance refills linearly. Each frame it also turns toward the player
 * nearest its forward direction and blends a Vertical walk value. playerList feeds both the
 * distance search and the angle search.
 */
using System.Collections;
using UnityEngine;

public class BossScript : MonoBehaviour
{
    public Animator animator;
    public int maxHealth = 1000;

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
    private ArrayList playerList;
    public Transform activePlayer;
    public int health;

    private bool isStunned;
    public float currentStunTolerance;
    private float currentStunTimer;

    public float damageBufferMax = 50.0f;
    public float currentDamageBuffer;
    private bool canHit = true;
    private bool canAttack;
    private float currentAttackCooldown;

    private float lerpMove;

    void Start()
    {
        health = maxHealth;
        currentStunTolerance = stunTolerance;
        canAttack = true;
        // The first attack waits 10 seconds, whatever the configured cooldowns are.
        currentAttackCooldown = 10;
    }

    void Update()
    {
        if (!isStunned)
        {
            if (currentStunTolerance < stunTolerance)
            {
                // Tolerance refills at 4 points per second while the boss is not stunned; going
                // from 60 back to 100 takes 10 seconds.
                currentStunTolerance += Time.deltaTime * 4;
            }

            if (canAttack == true)
            {
                // The cooldown keeps falling below zero until some attack condition matches, so
                // the check repeats every frame until then.
                currentAttackCooldown -= Time.deltaTime;

                if (currentAttackCooldown <= 0)
                {
                    float distanceToPlayer = Vector3.Distance(
                        transform.position,
                        ClosetPlayer().position
                    );
                    if (distanceToPlayer < meleAtackDistance)
                    {
                        if (AngleToObjet(ClosetPlayer()) < meleAtackAnlge) // Melee Attack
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
                        && AngleToObjet(ClosetPlayer()) < meleAtackAnlge
                    )
                    {
                        int attack = Random.Range(1, 4);
                        PerformAttack(attack);
                    }
                }
            }
        }
        else
        {
            currentStunTimer -= Time.deltaTime;
            // Refills tolerance in step with the stun timer. With stunDuration 10 and
            // stunTolerance 100, 4 seconds left gives (10-4)/10*100 = 60, reaching full when the
            // stun ends.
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

        LookAt(ClosestAnglePlayers());
        // Vertical eases from 0 to 1 over about a second while the closest player is beyond
        // distanceToMove, and eases back otherwise. lerpMove can step slightly past 0 or 1, which
        // Mathf.Lerp clamps.
        if (Vector3.Distance(transform.position, ClosetPlayer().position) > distanceToMove)
        {
            if (lerpMove < 1)
            {
                lerpMove += Time.deltaTime;
            }
            animator.SetFloat("Vertical", Mathf.Lerp(0, 1, lerpMove));
        }
        else
        {
            if (lerpMove > 0)
            {
                lerpMove -= Time.deltaTime;
            }
            animator.SetFloat("Vertical", Mathf.Lerp(0, 1, lerpMove));
        }
    }

    public void TakeDamage(int damage)
    {
        health -= damage;
        if (health <= 0)
        {
            // Die only sets the Dead trigger; the same call still goes on to the stun check. While
            // stunned, damage lowers health only.
            Die();
        }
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

    public void RecibeCollision(int side, int damageAmount)
    {
        TakeDamage(damageAmount);
        // Damage builds up across hits, and a hit reaction plays only once the total passes
        // damageBufferMax. With the default 50, hits of 20, 20 and 15 react on the third.
        currentDamageBuffer = currentDamageBuffer + damageAmount;
        if (currentDamageBuffer > damageBufferMax)
        {
            switch (side) //1.Left, 2.Right, 3.Front, 4.Back
            {
                case 1:
                    DamageAnim("HitLeft");
                    break;
                case 2:
                    DamageAnim("HitRight");
                    break;
                case 3:
                    DamageAnim("HitFront");
                    break;
                case 4:
                    DamageAnim("HitBack");
                    break;
            }

            // The buffer resets even when DamageAnim refuses to play because canHit is false.
            currentDamageBuffer = 0;
        }
    }

    public void HitCoolDown()
    {
        canHit = true;
    }

    public void DamageAnim(string hitSide)
    {
        if (canHit && !isStunned)
        {
            animator.SetTrigger(hitSide);
            canHit = false;
        }
    }

    /// <summary>
    /// 1.RangeAtack1, 2.RangeAtack2, 3.RangeAtack3, 4.MeleeAttack, 5.MeleeAttackGround
    /// </summary>
    private void PerformAttack(int attackType)
    {
        // Each case sets the shared cooldown to that attack's own value before firing its trigger.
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
        animator.SetTrigger("Roar");
    }

    public void Attack2()
    {
        animator.SetTrigger("HornAttack");
    }

    public void Attack3()
    {
        animator.SetTrigger("Roar");
    }

    public void AttackMele()
    {
        animator.SetTrigger("MeleeAttack");
    }

    public void MeleeAttackGround()
    {
        animator.SetTrigger("MeleeAttackGround");
    }

    private void Die()
    {
        animator.SetTrigger("Dead");
    }

    public float anglesTurnThreshold = 70;
    private bool turnCondition = true;
    public float angle;
    public Transform closetAngle;

    Transform ClosestAnglePlayers()
    {
        float closest = 1000;
        foreach (GameObject g in playerList.objectList)
        {
            Vector3 direction = g.transform.position - transform.position;
            direction.Normalize();
            // Compares absolute yaw angles, so a player 30 degrees left ties with one 30 degrees
            // right, and the earlier one in list order wins.
            float angle = Mathf.Abs(Vector3.SignedAngle(transform.forward, direction, Vector3.up));
            if (angle < closest)
            {
                closest = angle;
                closetAngle = g.transform;
            }
        }
        return closetAngle;
    }

    public Transform closest;

    Transform ClosetPlayer()
    {
        float closestDistance = 10000.0f;
        foreach (GameObject g in playerList.objectList)
        {
            float distance = Vector3.Distance(transform.position, g.transform.position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                // closest is never reset, so the field keeps the last winner. Only players nearer
                // than 10000 units can replace it.
                closest = g.transform;
            }
        }
        return closest;
    }

    float AngleToObjet(Transform target)
    {
        Vector3 direction = target.position - transform.position;
        direction.Normalize();
        return Mathf.Abs(Vector3.SignedAngle(transform.forward, direction, Vector3.up));
    }

    public void LookAt(Transform target)
    {
        Vector3 direction = target.position - transform.position;
        direction.Normalize();
        float angle = Vector3.SignedAngle(transform.forward, direction, Vector3.up);
        this.angle = angle;
        // Starts a turn only when the target lies outside half the threshold on either side (35
        // degrees with the default 70) and no turn is running. The blend value is the angle
        // divided by the threshold, clamped, so 52.5 degrees gives 0.75.
        if (angle > anglesTurnThreshold / 2 || angle < -anglesTurnThreshold / 2)
        {
            if (turnCondition)
            {
                float clamp = Mathf.Clamp(angle / anglesTurnThreshold, -1, 1);
                StartCoroutine(Turn(clamp));
                turnCondition = false;
            }
        }
    }

    /// <summary>
    /// Holds Turn and the Horizontal blend for one second, then clears Turn and allows the next
    /// turn.
    /// </summary>
    IEnumerator Turn(float value)
    {
        animator.SetBool("Turn", true);
        animator.SetFloat("Horizontal", value);
        yield return new WaitForSeconds(1f);
        animator.SetBool("Turn", false);
        turnCondition = true;
    }
}
