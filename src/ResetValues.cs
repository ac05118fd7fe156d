/*
 * Restores a training character. Health goes back to max and both magazines are refilled with
 * weapon poses reset, each only when its flag is set; reserves stay untouched, and the ragdoll is
 * turned off.
 */
using UnityEngine;

public class ResetValues : MonoBehaviour
{
    public Health characterHealth;
    public RagdollActivation ragdoll;
    public WeaponFire weaponFireRifle;
    public WeaponFire weaponFirePistol;
    public bool restoreCharacterHealth = true;
    public bool restoreAmmo = true;

    public void Reset(){
        if(restoreCharacterHealth)
        {
            characterHealth.currentHealth = characterHealth.maxHealth;
        }

        if (restoreAmmo)
        {
            weaponFireRifle.ResetValues();
            weaponFirePistol.ResetValues();
        }
        ragdoll.Alive();
       
    }
}
