// Stand-in for Photon.Realtime.Player (a client in a room): name and actor number.
using Photon.Pun;

namespace Photon.Realtime
{
    /// <summary>
    /// Holds a client's name and actor number; master status comes from the current room.
    /// </summary>
    public class Player
    {
        public readonly bool IsLocal;

        internal Player(string nickName, int actorNumber, bool isLocal)
        {
            NickName = nickName;
            ActorNumber = actorNumber;
            IsLocal = isLocal;
        }

        public int ActorNumber { get; internal set; }

        public string NickName { get; set; }

        public bool IsMasterClient
        {
            get
            {
                Room room = PhotonNetwork.CurrentRoom;
                if (room != null) return room.MasterClientId == ActorNumber;
                return IsLocal && PhotonNetwork.IsMasterClient;
            }
        }
    }
}
