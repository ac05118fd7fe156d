// Stand-in for the Photon cloud as this client sees it: one in-process record of the server (its rooms) and of this
// client's session (connection, lobby, current room, local player, view ids, networked objects). Cleared whenever
// the host resets the engine. Until the lobby issue gives it rooms, a connect request ends as a connection error.
using System;
using System.Collections.Generic;
using System.Linq;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    internal static class PhotonServer
    {
        // Server side: the rooms that exist, by name.
        internal static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

        // This client's session.
        internal static Player localPlayer;
        internal static bool connecting;
        internal static bool connected;
        internal static bool inLobby;
        internal static Room currentRoom;
        internal static bool automaticallySyncScene;
        internal static readonly List<GameObject> networkObjects = new List<GameObject>();
        private static int lastViewId;

        // Counts connect and disconnect requests (never reset), so a reply posted for an older request is dropped.
        private static int request;

        static PhotonServer()
        {
            EngineHost.Resetting += Reset;
            Reset();
        }

        internal static void Reset()
        {
            rooms.Clear();
            localPlayer = new Player("", 1, true);
            connecting = false;
            connected = false;
            inLobby = false;
            currentRoom = null;
            automaticallySyncScene = false;
            networkObjects.Clear();
            lastViewId = 0;
            request++;
        }

        internal static int ServerTimestamp => (int)(Time.time * 1000f);

        /// <summary>Starts a connection; it fails on the next frame, as it does with no network.</summary>
        internal static void Connect()
        {
            connecting = true;
            Reply(() =>
            {
                connecting = false;
                Debug.LogWarning("PhotonNetwork: could not reach the Photon server (ExceptionOnConnect).");
                Callback(c => c.OnDisconnected(DisconnectCause.ExceptionOnConnect));
            });
        }

        internal static void Disconnect()
        {
            connecting = false;
            connected = false;
            inLobby = false;
            currentRoom = null;
            Reply(() => Callback(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic)));
        }

        /// <summary>Runs the server's reply on the next frame, unless a newer connect or disconnect came first.</summary>
        internal static void Reply(Action reply)
        {
            int id = ++request;
            EngineHost.Post(() =>
            {
                if (id == request) reply();
            });
        }

        /// <summary>Calls every enabled MonoBehaviourPunCallbacks in the scene.</summary>
        internal static void Callback(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (MonoBehaviourPunCallbacks target in UnityEngine.Object.FindObjectsOfType<MonoBehaviourPunCallbacks>())
            {
                if (target != null && target.isActiveAndEnabled) call(target);
            }
        }

        /// <summary>True when matchmaking may run: connected and outside a room. Logs the error otherwise.</summary>
        internal static bool ReadyForMatchmaking(string operation)
        {
            if (connected && !connecting && currentRoom == null) return true;
            Debug.LogError(operation + " failed: the client is not connected to the master server (or is in a room).");
            return false;
        }

        internal static int CountOfPlayers() => rooms.Values.Sum(r => r.PlayerCount) + (currentRoom == null ? 1 : 0);

        internal static int AllocateViewId() => ++lastViewId;

        internal static void ViewIdUsed(int id)
        {
            if (id > lastViewId) lastViewId = id;
        }

        internal static Player FindPlayer(int actorNumber)
        {
            if (actorNumber == localPlayer.ActorNumber) return localPlayer;
            if (currentRoom != null && currentRoom.Players.TryGetValue(actorNumber, out Player player)) return player;
            return null;
        }

        internal static Player MasterClient()
        {
            if (currentRoom != null) return FindPlayer(currentRoom.MasterClientId);
            return connected ? null : localPlayer;
        }

        /// <summary>Instantiates a registered prefab with its PhotonViews set up (ids, owner, data) before they wake.</summary>
        internal static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, Player owner, object[] data)
        {
            GameObject prefab = EngineHost.GetPrefab(prefabName);
            if (prefab == null)
            {
                Debug.LogError("PhotonNetwork.Instantiate: no prefab named \"" + prefabName + "\" is registered.");
                return null;
            }
            if (prefab.GetComponent<PhotonView>() == null)
            {
                Debug.LogError("PhotonNetwork.Instantiate: the prefab \"" + prefabName + "\" has no PhotonView.");
                return null;
            }
            bool wasActive = prefab.activeSelf;
            prefab.SetActive(false);
            GameObject instance = UnityEngine.Object.Instantiate(prefab, position, rotation);
            prefab.SetActive(wasActive);
            foreach (PhotonView view in instance.GetComponentsInChildren<PhotonView>(true))
            {
                view.ViewID = AllocateViewId();
                view.ownerActorNr = owner == null ? 0 : owner.ActorNumber;
                view.InstantiationData = data;
            }
            networkObjects.Add(instance);
            instance.SetActive(true);
            return instance;
        }
    }
}
