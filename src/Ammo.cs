/*
 * When a Player-tagged collider enters, gives ammoAmount to its child WeaponFire through
 * ReloadBullet, then destroys this pickup.
 */
using UnityEngine;

public class Ammo : MonoBehaviour
{
    public int ammoAmount;

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player") {
            other.gameObject.GetComponentInChildren<WeaponFire>().ReloadBullet(ammoAmount);
            Destroy(this.gameObject);
        }
    }
}
