/*
 * On application quit, leaves any current room, destroys networked objects through
 * PhotonNetwork.DestroyAll and disconnects.
 */
using Photon.Pun;
using UnityEngine;

public class PhotonFixer : MonoBehaviourPunCallbacks
{
    private void OnApplicationQuit()
    {
        if (PhotonNetwork.InRoom)
        {
            Debug.Log("Desconectando de la sala...");
            PhotonNetwork.LeaveRoom();
        }
        PhotonNetwork.DestroyAll();
        PhotonNetwork.Disconnect();
    }
}
