/*
 * Finds the parent bossAttack on wake and, on colliding with a Bullet-tagged object, passes that
 * bullet's damage to ReportCollision.
 */
using UnityEngine;

[RequireComponent(typeof(CapsuleCollider))]
public class reportCollision : MonoBehaviour
{
    private bossAttack BA;
    [HeaderAttribute("Set the side of the boss the correspond with this object")]
    [HeaderAttribute("1=left, 2=right, 3=front, 4=back")]
    [SerializeField]
    [TooltipAttribute("1=left, 2=right, 3=front, 4=back")]
    [Range(1, 4)]
    private int damageDirInt = 1;

    private void Awake()
    {
        // Searched from this object upward, so the collider can sit on any child of the boss.
        BA = GetComponentInParent<bossAttack>();
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Bullet")
        {
            // The damage comes from the bulletTest component on the colliding object, not from
            // this collider.
            ReportCollision(collision.collider.GetComponent<bulletTest>().damage);
        }
    }

    private void ReportCollision(int damage)
    {
    }
}
