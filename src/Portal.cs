/*
 * When the local player's collider enters, every object tagged PlayerPhotonView is sent the second
 * portal's position through SetPositionAction. So all such players move, not only the one who
 * entered.
 */
using Photon.Pun;
using UnityEngine;

public class Portal : MonoBehaviour
{
    public GameObject segundoPortal;
    
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && other.GetComponentInParent<PhotonView>().IsMine)
        {
            GameObject[] gameObjects = GameObject.FindGameObjectsWithTag("PlayerPhotonView");
            
            foreach (var item in gameObjects)
            {
                item.GetComponent<PhotonPlayerController>().SetPositionAction(segundoPortal.transform.position);
            }
            

            Debug.Log("Portal ");
        }
    }
}
