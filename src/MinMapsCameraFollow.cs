/*
 * Keeps a minimap camera above the local player each frame by copying the x and z of the player's
 * first child, while its own height stays fixed.
 */
using System.Collections;
using UnityEngine;

public class MinMapsCameraFollow : MonoBehaviour
{
    [SerializeField] int IdToFollow;
    [SerializeField] ArrayList players;
    [SerializeField] SpawnPlayers _SpawnPlayers;
    

    void UpdatePositionCamera()
    {
        // Until a local player exists, the camera stays where it is.
        if (_SpawnPlayers._CurrentPlayer != null)
        {
            this.transform.position = new Vector3(_SpawnPlayers._CurrentPlayer.transform.GetChild(0).position.x, this.transform.position.y, _SpawnPlayers._CurrentPlayer.transform.GetChild(0).position.z);
        }
    }

    // Update is called once per frame
    void Update()
    {
        UpdatePositionCamera();
    }
}
