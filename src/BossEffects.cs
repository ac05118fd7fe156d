/*
 * Public on/off switches for a boss's attacks. The fire pair starts or stops the fire particle
 * effect and updates the ray flag. Each melee pair turns one StandardDamageRayCast's attack on or
 * off.
 */
using UnityEngine;

public class BossEffects : MonoBehaviour
{
    public StandardDamageRayCast meleeLeft;
    public StandardDamageRayCast meleeRight;
    public StandardDamageRayCast meleeHead;
    public Transform firePos;
    public ParticleSystem effectFire;
    public float fireDamage = 0.1f;
    public float maxDistance = 20;
    public LayerMask fireDamageMask;
    /// <summary>
    /// Mirrors the fire state: AttackFire sets it true and AttackFireStop sets it false.
    /// </summary>
    public bool ray;
    private RaycastHit hitInfo;

    public void AttackFire()
    {
        effectFire.Play();
        ray = true;
    }

    public void AttackFireStop()
    {
        effectFire.Stop();
        ray = false;
    }

    public void MeleeLeftOn()
    {
        meleeLeft.SetAttackActive(true);
    }

    public void MeleeLeftOff()
    {
        meleeLeft.SetAttackActive(false);
    }

    public void MeleeRightOn()
    {
        meleeRight.SetAttackActive(true);
    }

    public void MeleeRightOff()
    {
        meleeRight.SetAttackActive(false);
    }

    public void MeleeHeadOn()
    {
        meleeHead.SetAttackActive(true);
    }

    public void MeleeHeadOff()
    {
        meleeHead.SetAttackActive(false);
    }
}
