/*
 * A temporary barrier that removes itself after six seconds. Bullets from another owner are
 * destroyed on contact and cost it 10 health, so 100 health stops ten bullets. At zero health the
 * removal timer is cancelled and the barrier is destroyed at once.
 */
using UnityEngine;
public class Shield : MonoBehaviour
{
    public float health = 100f;
    private string Owner = "";
    private int Teamid;
    void Start()
    {
        Invoke("RemoveShield", 6f);
    }
    public void SetStats(string GetName, int GetID)
    {
        Owner = GetName;
        Teamid = GetID;
    }

    private void RemoveShield()
    {
        Destroy(this.gameObject);
    }
    private void ReceiveDamage(float damage)
    {
        health -= damage;
        if (health <= 0)
        {
            CancelInvoke();
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<BulletProjectile>())
        {
            // Bullets whose owner name equals the stored Owner pass through untouched.
            if(other.GetComponent<BulletProjectile>()._CurrentStats.BulletOwner != Owner) { 
            Destroy(other.gameObject);
            ReceiveDamage(10);
            }
        }
    }
}
