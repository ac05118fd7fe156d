// Stand-in for Photon.Realtime RoomInfo, Room, RoomOptions, TypedLobby and DisconnectCause: the room records the
// in-process server keeps and the options a room is created with.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class RoomInfo
    {
        protected string name;
        protected int maxPlayers;
        protected bool isOpen = true;
        protected bool isVisible = true;
        protected int playerCount;
        protected Hashtable customProperties = new Hashtable();

        internal RoomInfo(string roomName)
        {
            name = roomName;
        }

        public string Name => name;
        public int PlayerCount => playerCount;
        public int MaxPlayers => maxPlayers;
        public bool IsOpen => isOpen;
        public bool IsVisible => isVisible;
        public Hashtable CustomProperties => customProperties;
    }

    public class Room : RoomInfo
    {
        internal Room(string roomName, RoomOptions options) : base(roomName)
        {
            options = options ?? new RoomOptions();
            maxPlayers = options.MaxPlayers;
            isOpen = options.IsOpen;
            isVisible = options.IsVisible;
            EmptyRoomTtl = options.EmptyRoomTtl;
            PropertiesListedInLobby = options.CustomRoomPropertiesForLobby ?? new string[0];
            customProperties.Merge(options.CustomRoomProperties);
        }

        public new int PlayerCount => Players.Count;

        /// <summary>
        /// Setting MaxPlayers, IsOpen or IsVisible here only changes this object. In Photon, the
        /// setter also sends the change to the server, which passes it on to the other clients.
        /// </summary>
        public new int MaxPlayers
        {
            get => maxPlayers;
            set => maxPlayers = value;
        }

        public new bool IsOpen
        {
            get => isOpen;
            set => isOpen = value;
        }

        public new bool IsVisible
        {
            get => isVisible;
            set => isVisible = value;
        }

        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();

        public int MasterClientId { get; internal set; }

        public int EmptyRoomTtl { get; set; }

        internal string[] PropertiesListedInLobby { get; }

        // The server's bookkeeping: the last actor number given out, and when the last player left.
        internal int lastActorNumber;
        internal float emptySince;
    }

    public class RoomOptions
    {
        public bool IsVisible { get; set; } = true;
        public bool IsOpen { get; set; } = true;
        public int MaxPlayers;
        public int EmptyRoomTtl;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby = new string[0];
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();

        public string Name = "";
    }

    /// <summary>
    /// Holds only three of Photon's disconnect causes.
    /// </summary>
    public enum DisconnectCause
    {
        None,
        CustomAuthenticationFailed,
        DisconnectByClientLogic
    }
}
