/*
 * A heal pickup: when a Player-tagged collider with Health enters, only the master client calls
 * Heal and destroys the pickup, so the heal is requested once.
 */
using UnityEngine;
using Photon.Pun;
public class Healer : MonoBehaviour
{
    public int healAmount;


    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {

            if (other.gameObject.GetComponent<Health>() &&  PhotonNetwork.IsMasterClient)
            {
                other.gameObject.GetComponent<Health>().Heal(healAmount);
                Destroy(this.gameObject);
            }

        }
    }
}
