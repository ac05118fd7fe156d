/*
 * Drives the login screen's Photon connection. Start shows the cursor and greets the player, and
 * StartConnect shows the loading view and connects. After joining the lobby, WaitForState polls
 * each frame until the client is ready, then shows the setup view and hides every login view. If
 * the client is already connected, StartConnect switches the views at once.
 */
using Photon.Pun;
using System.Collections;
using TMPro;
using UnityEngine;

public class PhotonConnectToServer : MonoBehaviourPunCallbacks
{
    public TextMeshProUGUI _CurrentPlayerName;
    public GameObject _SetupView;
    public GameObject _LoadingView;
    public GameObject[] _LoginView;
    void Start()
    {
        Cursor.visible = true;
        string[] names = new string[2];
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = i.ToString();
        }
        PhotonNetwork.NickName =FindObjectOfType<ServerManager>().CurrentPlayerName().Trim();
        // The name is wrapped in a TextMeshPro colour rich-text tag; the nickname is trimmed, but
        // the displayed name is not.
        _CurrentPlayerName.text = "Welcome  <color=#F79319>" + FindObjectOfType<ServerManager>().CurrentPlayerName() +"</color>";
    }
    public void StartConnect()
    {
        _LoadingView.SetActive(true);
        PhotonNetwork.NickName = FindObjectOfType<ServerManager>().CurrentPlayerName().Trim();
        _CurrentPlayerName.text = "Welcome  <color=#F79319>" + FindObjectOfType<ServerManager>().CurrentPlayerName() + "</color>";
        if (!PhotonNetwork.IsConnectedAndReady)
            PhotonNetwork.ConnectUsingSettings();
        else
        {
            _LoadingView.SetActive(false);
            _SetupView.gameObject.SetActive(true);
            for (int i = 0; i < _LoginView.Length; i++)
            {
                _LoginView[i].SetActive(false);
            }
        }
    }
    /// <summary>
    /// Only hides the loading view; no reconnect is attempted.
    /// </summary>
    public override void OnCustomAuthenticationFailed(string debugMessage)
    {
        _LoadingView.SetActive(false);
    }
    public override void OnConnectedToMaster()
    {
        PhotonNetwork.JoinLobby();
    }
    public override void OnJoinedLobby()
    {
        StartCoroutine(WaitForState());
    }

    IEnumerator WaitForState()
    {
        while (!PhotonNetwork.IsConnectedAndReady)
        {
            yield return null;
        }
        _SetupView.gameObject.SetActive(true);
        _LoadingView.SetActive(false);
        for (int i = 0; i < _LoginView.Length; i++)
        {
            _LoginView[i].SetActive(false);
        }
    }
}
