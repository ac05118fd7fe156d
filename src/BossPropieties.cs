/*
 * Assets made from this menu entry hold one difficulty tier's boss tuning values. Whenever
 * bossAttack picks a tier from its current health, it copies every field of the chosen asset into
 * its own fields.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "ScriptableObjects/BossPropieties", fileName = "BossLevel")]
public class BossPropieties : ScriptableObject
{
    [Header("Duration in Stun State in Seconds")]
    public float stunDuration = 10.0f;

    [Header("1st Attack Colldown Time")]
    public float attack1Cooldown = 5.0f;

    [Header("2st Attack Colldown Time")]
    public float attack2Cooldown = 8.0f;

    [Header("3st Attack Colldown Time")]
    public float attack3Cooldown = 12.0f;

    [Header("Melee Colldown Time")]
    public float meleAttackCooldown = 5.0f;

    [Header("MeleeGround Colldown Time")]
    public float meleAttackGroundCooldown = 10.0f;

    [Header("Distance From Player to Staring Moving")]
    public float distanceToMove = 40.0f;

    [Header("Tolerance to Enter Stun State")]
    public float stunTolerance = 100;

    [Header("Melee Damage")]
    public float meleeSimpleAtackDamage = 10.0f;

    /// <summary>
    /// Number of rock positions and rock indices generated for the rock fall attack.
    /// </summary>
    [Header("Rock Amount Falling")]
    public int rockAmount = 10;
}
