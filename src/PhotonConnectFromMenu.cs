/*
 * Connects to Photon from the menu and swaps the login menu for the character menu once connected.
 * StartConnect sets the nickname and either connects with the project settings or, if already
 * ready, swaps menus at once. The connection then joins the lobby, and WaitForState polls each
 * frame until the client is ready before swapping.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;

public class PhotonConnectFromMenu : MonoBehaviourPunCallbacks
{
    [SerializeField] private DemoUIManager manager;
  // Start is called before the first frame update
  void Start()
    {
        // Connect to the photon master-server. We use the settings saved in PhotonServerSettings (a .asset file in this project)
        StartConnect();
    }

    public void StartConnect()
    {
            PhotonNetwork.NickName = FindObjectOfType<ServerManager>().CurrentPlayerName().Trim();
            if (!PhotonNetwork.IsConnectedAndReady)
                PhotonNetwork.ConnectUsingSettings();
            else
                PlayerConnectedToPhoton();
    }
    /// <summary>
    /// Retries the connection after a failed custom authentication, as long as the client is not
    /// ready.
    /// </summary>
    public override void OnCustomAuthenticationFailed(string debugMessage)
    {
            if (!PhotonNetwork.IsConnectedAndReady)
              PhotonNetwork.ConnectUsingSettings();
    }
    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinLobby();
    }
    public override void OnJoinedLobby()
    {
        StartCoroutine(WaitForState());
    }
    private void PlayerConnectedToPhoton()
    {
        manager.loginMenuObject.SetActive(false);
        manager.characterMenuObject.SetActive(true);
        manager.loadingUIObject.SetActive(false);
    }
    IEnumerator WaitForState()
    {
        while (!PhotonNetwork.IsConnectedAndReady)
        {
            yield return null;
        }
        PlayerConnectedToPhoton();
    }
}
