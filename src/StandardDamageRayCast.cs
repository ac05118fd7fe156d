/*
 * Performs a hit check while isAttackActive is set. Each frame, it sweeps a sphere of attackRadius
 * forward by that same distance against playerMask. Player-tagged hits that carry a Health
 * component are damaged through their PhotonPlayerController, on the master client only, and the
 * attack then turns itself off.
 */
using UnityEngine;
using Photon.Pun;

public class StandardDamageRayCast : MonoBehaviour
{
    public GameObject DestroyBulletParticle;
    public int Damage;
    public string OwnerName;
    public float attackRadius;
    public bool isAttackActive;
    public LayerMask playerMask;

    private void Update()
    {
        if (isAttackActive)
        {
            RaycastHit[] _HitTargets = Physics.SphereCastAll(transform.position, attackRadius, transform.forward, attackRadius, playerMask);
            foreach (RaycastHit _Target in _HitTargets)
            {
                if (_Target.transform.tag == "Player")
                {
                    print("clash");
                    // Health is checked on the hit object, but damage goes to the
                    // PhotonPlayerController on it or a parent; if none is found, the call below
                    // throws.
                    if (_Target.transform.GetComponent<Health>() && PhotonNetwork.IsMasterClient)
                    {
                        // This stops later frames from sweeping, but the loop still visits the
                        // remaining hits from this sweep.
                        isAttackActive = false;
                        Damage _Damage = new Damage(Damage, OwnerName, false);
                        _Target.transform.GetComponentInParent<PhotonPlayerController>().DamageAction(_Damage);

                        if (DestroyBulletParticle != null)
                        {
                            Instantiate(DestroyBulletParticle, transform.position, Quaternion.identity);
                        }
                    }
                }
            }
        }
    }

    public void SetAttackActive(bool isActive)
    {
        isAttackActive = isActive;
    }
}
