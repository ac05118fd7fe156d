/*
 * Tracks a regular enemy's health and stun tolerance; stun handling and UI sliders update only on
 * the Photon master client. Damage lowers both values, and an empty tolerance stuns the enemy. The
 * stun clears EnemyAttack.canAttack and stops EnemyMove until the timer runs out and restores
 * both. At zero health, Die starts the GAT and GLOGS coroutines with the address stored in
 * PlayerPrefs, marks the enemy dead, and turns off its agent, hand colliders and attack and move
 * components.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealth : MonoBehaviour
{
    public float maxHealth = 500.0f;
    public float stunDuration = 6.0f;
    public float stunTolerance = 100;

    public Slider slidedrHealth;
    public Slider slidedrStun;
    private Animator animator;
    private EnemyAttack EA;
    private EnemyMove EM;
    private readonly Scripts.GAT.GAT gat = new();
    private readonly Scripts.GLOGS.GLOGS glogs = new();

    public bool UseUI;
    public float health;
    public bool dead;

    private bool isStunned;
    public float currentStunTolerance;
    private float currentStunTimer;

    void Start()
    {
        if (UseUI)
        {
            slidedrHealth.maxValue = maxHealth;
            slidedrStun.maxValue = stunTolerance;
        }
        health = maxHealth;
        currentStunTolerance = stunTolerance;
        animator = GetComponent<Animator>();
        EA = GetComponent<EnemyAttack>();
        EM = GetComponent<EnemyMove>();
    }

    void Update()
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }
        if (isStunned)
        {
            EA.canAttack = false;
            EM.StopMovingEvent();
            StoneStateRecovery();
        }
        else
        {
            StoneRecovery();
            animator.SetBool("Stun", false);
        }
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (UseUI)
        {
            slidedrHealth.value = health;
            slidedrStun.value = currentStunTolerance;
            // maxValue is refreshed every frame, so later changes to stunTolerance show up on the
            // slider.
            slidedrStun.maxValue = stunTolerance;
        }
    }

    private void StoneRecovery()
    {
        if (currentStunTolerance < stunTolerance)
        {
            currentStunTolerance += Time.deltaTime * 4;
        }
    }

    private void StoneStateRecovery()
    {
        currentStunTimer -= Time.deltaTime;
        // Linear refill over the stun: with the defaults 6 and 100, 3 seconds left gives 50.
        currentStunTolerance =
            (stunDuration - currentStunTimer) / stunDuration * stunTolerance;
        if (currentStunTimer <= 0)
        {
            isStunned = false;
            EA.canAttack = true;
            EM.MovingEvent();
        }
    }

    private void Die()
    {
        animator.SetTrigger("Dead");
        StartCoroutine(
            gat.MakeAssetTxn(
                (uint)Random.Range(1, 4),
                1229820904,
                PlayerPrefs.GetString("MyAddress")
            )
        );
        StartCoroutine(
            glogs.LogActionRoutine(
                PlayerPrefs.GetString("MyAddress"),
                "You defeated the BOSS and received Hero Coin"
            )
        );
        dead = true;
        GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
        EA.OffZoneLeft();
        EA.OffZoneRight();
        EA.enabled = false;
        EM.enabled = false;
    }

    public void DamageAnim()
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }
        if (!isStunned)
        {
            animator.SetTrigger("Hit");
        }
    }

    public void TakeDamage(float damage)
    {
        health -= damage;
        // The dead flag makes Die run only once. Returning skips the stun and the hit animation
        // for the killing blow.
        if (health <= 0 && dead == false)
        {
            Die();
            return;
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
        // Runs after the stun check, so no Hit trigger plays when this damage has just caused a
        // stun.
        DamageAnim();
    }
}
