/*
 * Sits on a collider and forwards the damage of any colliding object tagged Bullet to the
 * EnemyHealth found on this object or a parent.
 */
using UnityEngine;

public class EnemyCollitionDetect : MonoBehaviour
{
    private EnemyHealth EH;

    void Awake()
    {
        EH = GetComponentInParent<EnemyHealth>();
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Bullet")
        {
            ReportCollision(collision.collider.GetComponent<bulletTest>().damage);
        }
    }

    private void ReportCollision(int damage)
    {
        EH.TakeDamage(damage);
    }
}
