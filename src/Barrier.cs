using Photon.Pun;
using UnityEngine;

public class Barrier : MonoBehaviour
{
    public float health = 100;

    public GameObject playerCharacter;
    public bool master;
    void Start()
    {
        Destroy(gameObject, 5);
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Bullet")
        {
            if (other.gameObject.GetComponent<BulletProjectile>()._CurrentStats.BulletOwner == playerCharacter.name) return; //Verifiy if the bullets that hit to the Wall
            //is not my owner bullet shot.
            health -= 10;
            Destroy(other.gameObject);
            if (health == 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
