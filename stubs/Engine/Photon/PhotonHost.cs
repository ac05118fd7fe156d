// Host-facing part of the Photon stand-in (no Photon type): other players are people on other machines, so the host
// has one join or leave a room on the in-process server, and can make the server's custom authentication fail.
// Their own RPCs are not simulated. The local client hears of a change in its room on the next frame.
using System.Collections.Generic;
using System.Linq;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonHost
    {
        /// <summary>The rooms on the server, by name.</summary>
        public static IReadOnlyDictionary<string, Room> Rooms => PhotonServer.rooms;

        /// <summary>A remote player joins the named room (the local client's room when null), creating it with
        /// <paramref name="options"/> when no room has that name. Null when the room is closed, full or missing.</summary>
        public static Player Join(string nickName, string roomName = null, RoomOptions options = null)
        {
            Room room = roomName == null ? PhotonServer.currentRoom : Rooms.GetValueOrDefault(roomName);
            if (room == null && roomName != null) PhotonServer.rooms[roomName] = room = new Room(roomName, options);
            if (room == null || !PhotonServer.HasSeat(room)) return null;
            Player player = new Player(nickName, 0, false);
            PhotonServer.Enter(room, player);
            Tell(room, c => c.OnPlayerEnteredRoom(player));
            return player;
        }

        /// <summary>A remote player leaves its room; the master client switches if it was the master.</summary>
        public static void Leave(Player player)
        {
            Room room = Rooms.Values.FirstOrDefault(r => r.Players.ContainsValue(player));
            if (room == null || player.IsLocal) return;
            PhotonServer.Exit(room, player);
            Tell(room, c => c.OnPlayerLeftRoom(player));
        }

        /// <summary>What a remote player's PhotonNetwork.Instantiate makes on this client: the registered prefab, owned by that player.</summary>
        public static GameObject Instantiate(Player owner, string prefabName, Vector3 position, Quaternion rotation) =>
            PhotonServer.Spawn(prefabName, position, rotation, owner, null);

        /// <summary>The next connect request fails its custom authentication with <paramref name="message"/>.</summary>
        public static void FailNextAuthentication(string message) => PhotonServer.authenticationFailure = message;

        private static void Tell(Room room, System.Action<MonoBehaviourPunCallbacks> call)
        {
            PhotonServer.Reply(() =>
            {
                if (room == PhotonServer.currentRoom) PhotonServer.Callback(call);
            });
        }
    }
}
