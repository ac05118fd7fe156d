// Stand-in for Photon.Pun.PhotonNetwork: the client's static API over the in-process server (PhotonServer).
// Requests answer on a later frame through the MonoBehaviourPunCallbacks in the scene. With no connection the
// local client counts as master, and Instantiate still creates the registered prefab locally.
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Photon.Pun
{
    /// <summary>
    /// Passes each call on to the in-process PhotonServer record. The lobby, expected-user and
    /// group arguments that PUN uses are ignored here.
    /// </summary>
    public static class PhotonNetwork
    {
        public static Player LocalPlayer => PhotonServer.localPlayer;

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        public static bool IsConnectedAndReady => PhotonServer.connected && !PhotonServer.busy;

        public static bool InRoom => PhotonServer.currentRoom != null;

        public static Room CurrentRoom => PhotonServer.currentRoom;

        public static bool IsMasterClient
        {
            get
            {
                // Disconnected, this stub counts the client as master, while PUN gives true only
                // in offline mode.
                if (!PhotonServer.connected) return true;
                return CurrentRoom != null && CurrentRoom.MasterClientId == LocalPlayer.ActorNumber;
            }
        }

        /// <summary>The players of the current room by actor number; empty outside a room.</summary>
        public static Player[] PlayerList
        {
            get
            {
                if (CurrentRoom == null) return new Player[0];
                return CurrentRoom.Players.Values.OrderBy(p => p.ActorNumber).ToArray();
            }
        }

        public static int CountOfPlayers => PhotonServer.connected ? PhotonServer.CountOfPlayers() : 0;

        public static bool AutomaticallySyncScene
        {
            get => PhotonServer.automaticallySyncScene;
            set => PhotonServer.automaticallySyncScene = value;
        }

        public static bool ConnectUsingSettings()
        {
            if (PhotonServer.busy || PhotonServer.connected)
            {
                Debug.LogWarning("ConnectUsingSettings() failed: the client can only connect while disconnected.");
                return false;
            }
            PhotonServer.Connect();
            return true;
        }

        public static void Disconnect()
        {
            if (!PhotonServer.busy && !PhotonServer.connected) return;
            PhotonServer.Disconnect();
        }

        public static bool JoinLobby()
        {
            if (!PhotonServer.Ready("JoinLobby", true)) return false;
            PhotonServer.JoinLobby();
            return true;
        }

        public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, int expectedMaxPlayers = 0)
        {
            if (!PhotonServer.Ready("JoinRandomRoom", true)) return false;
            PhotonServer.JoinRandomRoom(expectedCustomRoomProperties, expectedMaxPlayers);
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions = null, TypedLobby typedLobby = null, string[] expectedUsers = null)
        {
            if (!PhotonServer.Ready("CreateRoom", true)) return false;
            PhotonServer.CreateRoom(roomName, roomOptions);
            return true;
        }

        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (!InRoom)
            {
                Debug.LogWarning("LeaveRoom() called while not in a room.");
                return false;
            }
            if (!PhotonServer.Ready("LeaveRoom", false)) return false;
            PhotonServer.LeaveRoom();
            return true;
        }

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            return PhotonServer.Spawn(prefabName, position, rotation, LocalPlayer, data);
        }

        public static GameObject InstantiateRoomObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            if (!IsMasterClient)
            {
                Debug.LogError("InstantiateRoomObject(\"" + prefabName + "\") failed: only the master client can create room objects.");
                return null;
            }
            return PhotonServer.Spawn(prefabName, position, rotation, null, data);
        }

        public static void Destroy(GameObject targetGo)
        {
            if (targetGo == null) return;
            // Unlike PUN, there is no check here for a PhotonView or for ownership: PUN will not
            // remove an object that the client neither owns nor controls as master.
            PhotonServer.networkObjects.Remove(targetGo);
            Object.Destroy(targetGo);
        }

        /// <summary>The master client removes every object made through Instantiate or InstantiateRoomObject.</summary>
        public static void DestroyAll()
        {
            if (!IsMasterClient)
            {
                Debug.LogError("DestroyAll() failed: only the master client can call it.");
                return;
            }
            foreach (GameObject go in PhotonServer.networkObjects.ToArray())
            {
                if (go != null) Object.Destroy(go);
            }
            PhotonServer.networkObjects.Clear();
        }

        public static void LoadLevel(string levelName)
        {
            // AutomaticallySyncScene is ignored here, while PUN's master client would also send
            // the scene to the room.
            SceneManager.LoadScene(levelName);
        }
    }
}
