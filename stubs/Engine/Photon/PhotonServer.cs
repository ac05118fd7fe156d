// Stand-in for the Photon cloud as this client sees it: one in-process record of the server (its rooms) and of this
// client's session (connection, lobby, current room, local player, view ids, networked objects). Cleared whenever
// the host resets the engine. Every request is answered on a later frame, as a reply from the server would be.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    internal static class PhotonServer
    {
        // Server side: the rooms that exist, by name, and the failure the next custom authentication gives (host's).
        internal static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        internal static string authenticationFailure;

        // This client's session. busy: a request awaits its reply (connect, lobby, room), so the client is not ready.
        internal static Player localPlayer;
        internal static bool busy;
        internal static bool connected;
        internal static bool inLobby;
        internal static Room currentRoom;
        internal static bool automaticallySyncScene;
        internal static readonly List<GameObject> networkObjects = new List<GameObject>();
        private static int lastViewId;

        // Counts connections (never reset), so a reply posted for an older connection is dropped.
        private static int session;

        static PhotonServer()
        {
            EngineHost.Resetting += Reset;
            EngineHost.BeforeUpdate += DropExpiredRooms;
            Reset();
        }

        internal static void Reset()
        {
            rooms.Clear();
            authenticationFailure = null;
            localPlayer = new Player("", 1, true);
            busy = false;
            connected = false;
            inLobby = false;
            currentRoom = null;
            automaticallySyncScene = false;
            networkObjects.Clear();
            lastViewId = 0;
            session++;
        }

        internal static int ServerTimestamp => (int)(Time.time * 1000f);

        /// <summary>Connects to the master server on the next frame, unless the host made the custom authentication fail.</summary>
        internal static void Connect()
        {
            session++;
            busy = true;
            Reply(() =>
            {
                busy = false;
                string failure = authenticationFailure;
                authenticationFailure = null;
                if (failure == null)
                {
                    connected = true;
                    Callback(c => c.OnConnectedToMaster());
                    return;
                }
                int current = session;
                Callback(c => c.OnCustomAuthenticationFailed(failure));
                if (current == session) Callback(c => c.OnDisconnected(DisconnectCause.CustomAuthenticationFailed));
            });
        }

        internal static void Disconnect()
        {
            session++;
            if (currentRoom != null) LeaveCurrentRoom();
            busy = false;
            connected = false;
            inLobby = false;
            Reply(() => Callback(c => c.OnDisconnected(DisconnectCause.DisconnectByClientLogic)));
        }

        internal static void JoinLobby()
        {
            busy = true;
            Reply(() =>
            {
                busy = false;
                inLobby = true;
                Callback(c => c.OnJoinedLobby());
            });
        }

        internal static void CreateRoom(string roomName, RoomOptions options)
        {
            busy = true;
            Reply(() =>
            {
                busy = false;
                string name = roomName ?? Guid.NewGuid().ToString();
                if (rooms.ContainsKey(name))
                {
                    Callback(c => c.OnCreateRoomFailed(32766, "A game with the specified id already exists."));
                    return;
                }
                Room room = new Room(name, options);
                rooms[name] = room;
                Enter(room, localPlayer);
                currentRoom = room;
                inLobby = false;
                Callback(c => c.OnCreatedRoom());
                Callback(c => c.OnJoinedRoom());
            });
        }

        /// <summary>The master server picks an open, visible room with the expected properties and a free seat; the
        /// game server lets the client in on the frame after, if the room still has a seat for it.</summary>
        internal static void JoinRandomRoom(Hashtable expected, int expectedMaxPlayers)
        {
            busy = true;
            Reply(() =>
            {
                Room room = rooms.Values.FirstOrDefault(r => r.IsVisible && HasSeat(r)
                    && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
                    && (expected == null || expected.All(p => r.PropertiesListedInLobby.Contains(p.Key) && Equals(r.CustomProperties[p.Key], p.Value))));
                if (room == null)
                {
                    busy = false;
                    Callback(c => c.OnJoinRandomFailed(32760, "No match found"));
                    return;
                }
                Reply(() =>
                {
                    busy = false;
                    if (!rooms.ContainsValue(room) || !HasSeat(room))
                    {
                        Callback(c => c.OnJoinRoomFailed(room.IsOpen ? (short)32765 : (short)32764, room.IsOpen ? "Game full" : "Game closed"));
                        return;
                    }
                    Enter(room, localPlayer);
                    currentRoom = room;
                    inLobby = false;
                    Callback(c => c.OnJoinedRoom());
                });
            });
        }

        /// <summary>Leaves on a later frame: until then CurrentRoom stays. The client then returns to the master server.</summary>
        internal static void LeaveRoom()
        {
            busy = true;
            Reply(() =>
            {
                LeaveCurrentRoom();
                Callback(c => c.OnLeftRoom());
                Reply(() =>
                {
                    busy = false;
                    Callback(c => c.OnConnectedToMaster());
                });
            });
        }

        // The local client's objects go with it, as the client cleans up what it instantiated in the room.
        private static void LeaveCurrentRoom()
        {
            Exit(currentRoom, localPlayer);
            currentRoom = null;
            foreach (GameObject go in networkObjects)
            {
                if (go != null) UnityEngine.Object.Destroy(go);
            }
            networkObjects.Clear();
        }

        internal static bool HasSeat(Room room) => room.IsOpen && (room.MaxPlayers == 0 || room.PlayerCount < room.MaxPlayers);

        /// <summary>Seats a player in a room with the room's next actor number; the first one in is the master client.</summary>
        internal static void Enter(Room room, Player player)
        {
            player.ActorNumber = ++room.lastActorNumber;
            room.Players[player.ActorNumber] = player;
            if (room.MasterClientId == 0) room.MasterClientId = player.ActorNumber;
        }

        /// <summary>Takes a player out: the lowest actor number left becomes master; an empty room lasts its EmptyRoomTtl.</summary>
        internal static void Exit(Room room, Player player)
        {
            room.Players.Remove(player.ActorNumber);
            if (room.MasterClientId == player.ActorNumber) room.MasterClientId = room.Players.Keys.DefaultIfEmpty(0).Min();
            room.emptySince = Time.time;
            DropExpiredRooms();
        }

        private static void DropExpiredRooms()
        {
            foreach (Room room in rooms.Values.ToArray())
            {
                if (room.PlayerCount == 0 && Time.time >= room.emptySince + room.EmptyRoomTtl / 1000f) rooms.Remove(room.Name);
            }
        }

        /// <summary>Runs the server's reply on the next frame, unless the client disconnected or connected anew since.</summary>
        internal static void Reply(Action reply)
        {
            int id = session;
            EngineHost.Post(() =>
            {
                if (id == session) reply();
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

        /// <summary>True when a request may be sent: connected and not awaiting a reply. Logs the error otherwise.</summary>
        internal static bool Ready(string operation, bool outsideRoom)
        {
            if (connected && !busy && (!outsideRoom || currentRoom == null)) return true;
            Debug.LogError(operation + " failed: the client is not connected and ready" + (outsideRoom ? " on the master server." : "."));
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
