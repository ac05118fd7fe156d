/*
 * Picks a spawn point on start and logs when a collider tagged with playerTag enters this trigger.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class fallRespawn : MonoBehaviour
{
    [SerializeField]
    ArrayList SpawnPoints;
    public bool respawnToRandomPoint;
    public Transform spanwPointPos;
    public string playerTag = "Player";
    void Start()
    {
        foreach (GameObject spawn in SpawnPoints.objectList)
        {
            // Overwritten each pass, so the last listed spawn object wins, and an empty list keeps
            // the Inspector value.
            spanwPointPos = spawn.transform;
        }
    }

    private void OnTriggerEnter(Collider other) {
        Debug.Log("trigger");
        if (other.tag == playerTag) {
            Debug.Log("es el player");
        }
    }
}
