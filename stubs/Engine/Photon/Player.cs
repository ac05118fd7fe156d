// Stand-in for Photon.Realtime.Player (a client in a room): name, actor number, custom properties.
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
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

        public Hashtable CustomProperties { get; internal set; } = new Hashtable();

        public bool IsMasterClient
        {
            get
            {
                Room room = PhotonNetwork.CurrentRoom;
                if (room != null) return room.MasterClientId == ActorNumber;
                return IsLocal && PhotonNetwork.IsMasterClient;
            }
        }

        // The change is kept at once; telling the room's other clients comes with the room flow.
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            if (propertiesToSet == null) return false;
            CustomProperties.Merge(propertiesToSet);
            return true;
        }
    }
}
