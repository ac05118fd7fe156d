/*
 * Applies projectile damage on physical contact. When the projectile hits an object with a
 * BulletTarget that accepts damage from OwnerName, only the master client applies Damage. Any
 * client then spawns the impact particle and destroys the projectile if destroyOnCollision is set.
 */
using UnityEngine;
using Photon.Pun;

public class StandardDamage : MonoBehaviour
{
    Rigidbody rb;
    public GameObject DestroyBulletParticle;
    public bool destroyOnCollision;
    public int Damage;
    public string OwnerName;
    public LayerMask attackLayerMask;
    public int groundLayerMask;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        // Continuous detection makes it less likely that a fast body passes through thin colliders
        // between physics steps.
        if (rb)
            rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<BulletTarget>())
        {
            if (collision.gameObject.GetComponent<BulletTarget>().CanReceiveDamage(OwnerName, -1)){
                // Restricting this to the master client means a hit is applied once, not once per
                // client.
                if (PhotonNetwork.IsMasterClient)
                {
                    Damage _Damage = new Damage(Damage, OwnerName, false);
                    collision.gameObject.GetComponent<BulletTarget>().ReceiveDamage(_Damage.DamageAmount, _Damage.DamageOwner);
                }
            }
        }


        // Runs whether or not anything was damaged, so hitting a wall also removes the projectile.
        if (destroyOnCollision)
        {
            if (DestroyBulletParticle)
            {
                Instantiate(DestroyBulletParticle, transform.position, Quaternion.identity);
            }

            Destroy(gameObject);
            
        }
    }
}
