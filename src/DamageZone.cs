/*
 * Accumulates trigger-stay time and resets it after 1/damageRate seconds, e.g. 0.5 s when
 * damageRate is 2.
 */
using UnityEngine;

public class DamageZone : MonoBehaviour
{
    public int damage;
    public float damageRate = 1f;
    private float timeSinceDamage;

    void OnTriggerStay(Collider other)
    {
        timeSinceDamage += Time.deltaTime;
        if (timeSinceDamage > 1f / damageRate)
        {
            timeSinceDamage = 0;
        }
    }
}
