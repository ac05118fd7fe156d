/*
 * Holds a weapon's tunable combat and movement values and turns some of them into eight display
 * values.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour
{    
    public WeaponType WeaponType;
    
    public float Shield =50;
    public float ShieldRegeneration =0.25f;

    [Tooltip("Multiplicador de daño")]
    public float CriticalMultiplier = 1.5f; 

    public float Damage; 

    [Tooltip("Probabilidad de crítico")]
    public float CriticalPercentage;
    public float FireRate = 0.2f;

    public float WalkSpeed = 2;
    public float SprintSpeed = 5.335f;
    public float Jump = 1.2f;

    public float Accuracy;
    public float SpreadByShot = 0.01f;
    public float RecoilForce = 1;
    public float RecoilTime = 0.3f;
    public float ReloadTime = 2;
    public int BulletCapacity = 30;

    public int BulletVisualCode;

    public float [] GetStats (){
        
        // The values are not clamped. With the defaults, FireRate 0.2 gives 0.1, ReloadTime 2
        // gives 0.33, BulletCapacity 30 gives 0.3 and WalkSpeed 2 gives 1; entries 2 and 7 are
        // fixed at 1.
        float [] statsNormalized = new float [8];
        statsNormalized[0] = Damage/150;
        statsNormalized[1] = FireRate/2;
        statsNormalized[2] = 1;
        statsNormalized[3] = 1-(ReloadTime/3);      
        // Dividing by 100f keeps the division in floating point; with an int divisor, 30/100 would
        // be 0.
        statsNormalized[4] = BulletCapacity/100f;
        statsNormalized[5] = WalkSpeed/2;
        statsNormalized[6] = 1-Accuracy;
        statsNormalized[7] = 1;

        return statsNormalized;
    }
    
    
}
