// Stand-in for Photon.Pun MonoBehaviourPun (a script with its PhotonView at hand) and MonoBehaviourPunCallbacks
// (a script that gets the client's callbacks; PhotonServer.Callback calls each enabled one on a later frame).
using System;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class MonoBehaviourPun : MonoBehaviour
    {
        [NonSerialized] private PhotonView viewCache;

        public PhotonView photonView
        {
            get
            {
                if (viewCache == null) viewCache = GetComponent<PhotonView>();
                return viewCache;
            }
        }
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnCustomAuthenticationFailed(string debugMessage) { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }
}
