/*
 * Relays a player's character pick, a return to the lobby and a chat message to every client in
 * the room through RPCs on one PhotonView. Each send is buffered and routed through the server, so
 * players who join later replay it. Each receiving RPC finds its scene objects by type before
 * acting.
 */
using UnityEngine;
using Photon.Pun;
public class InRoomPhotonListener : MonoBehaviour
{
    [SerializeField] PhotonView _View;

    public void SetupInugiSelection(int InugiIndex)
    { 
        _View.RPC("SetupActionRPC", RpcTarget.AllBufferedViaServer, PhotonNetwork.NickName, InugiIndex);
    }

    [PunRPC]
    void SetupActionRPC(string _GetPlayerNickname, int _GetInugiIndex)
    {
        // GetPlayerIndex returns -1 for a nickname it does not know, and the UI update is skipped
        // in that case.
        if (FindObjectOfType<PhotonCreateOrJoinRoom>().GetPlayerIndex(_GetPlayerNickname) != -1)
          FindObjectOfType<InugiSelection>().UpdateInugiUI(FindObjectOfType<PhotonCreateOrJoinRoom>().GetPlayerIndex(_GetPlayerNickname), _GetInugiIndex);
    }

    public void goToLobbyAction()
    {
        _View.RPC("goToLobbyRPC", RpcTarget.AllBufferedViaServer);
    }

    [PunRPC]
    void goToLobbyRPC()
    {
        FindObjectOfType<PhotonCreateOrJoinRoom>().GoToLobby();
    }

    public void messageaction(int InugiIndex)
    {
        _View.RPC("mesageRPC", RpcTarget.AllBufferedViaServer, PhotonNetwork.NickName, "hola");
    }

    [PunRPC]
    void mesageRPC(string name, string _message)
    {
    }
}
