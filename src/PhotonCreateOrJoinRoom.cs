/*
 * Runs matchmaking and the room's waiting flow. CreateOrJoinRoom records the mode and joins a
 * random room whose GameMatch property matches it; if none exists, CreateRoom opens a visible room
 * for up to 6 players in versus or 4 otherwise. Each join or player change rebuilds the name list,
 * and once the room is full it closes the room, moves the camera to selection and starts a 30 s
 * countdown ending in LoadGameScene. WaitLimit offers an earlier exit after 30 s. The bare
 * CancelInvoke calls stop every pending Invoke on this component, countdown and timers alike.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PhotonCreateOrJoinRoom : MonoBehaviourPunCallbacks
{
    public GameObject _PlayersInRoomMessage;
    public TextMeshProUGUI _PlayersInRoomMessageText;
    public TextMeshProUGUI _CountDownText;

    public GameObject _LoadingView;
    public const string GAME_MODE_PROP_KEY = "GameMatch";
    public CameraToInugiSelection _CameraToInugiSelection;

    public string[] _CurrentPlayersInRoom;

    public GameObject loader;
    public LevelLoader cargador;
    public CharacterSelection selection;

    public InugiSelection inugiSelection;

    private GameObject _CurrentPlayerListener;
   

    private int _CountDownCount;
    private bool isVersusMatch;
    /// <summary>
    /// Capacity is 6 for versus and 4 otherwise. The waiting message stays visible until the room
    /// is full, and WaitLimit reads its active state as still waiting.
    /// </summary>
    void UpdatePlayersInRoomText()
    {
        _PlayersInRoomMessageText.text = "Waiting for players... " + PhotonNetwork.CurrentRoom.PlayerCount + "/" + (isVersusMatch ? 6 : 4);
        UpdateCurrentPlayerListener();
        inugiSelection.SetPlayersNames(_CurrentPlayersInRoom);
        if (PhotonNetwork.CurrentRoom.PlayerCount == (isVersusMatch ? 6 : 4))
        {
            PhotonNetwork.CurrentRoom.IsOpen = false;
            _PlayersInRoomMessage.SetActive(false);
            _CameraToInugiSelection.GoToInugiSelection();
            CancelInvoke();
            // The countdown and the scene load both run on 30 s, so the displayed count reaches 0
            // as LoadGameScene fires.
            _CountDownCount = 30;
            _CountDownText.text = _CountDownCount.ToString();
            Invoke("UpdateCountDownText", 1);
            Invoke("LoadGameScene", 30);
        }
        else
            _PlayersInRoomMessage.SetActive(true);
    }
    void UpdateCountDownText()
    {
        _CountDownCount--;
        _CountDownText.text = _CountDownCount.ToString();
        // Stops rescheduling at 0; starting from 30, this makes 30 one-second ticks.
        if (_CountDownCount != 0)
            Invoke("UpdateCountDownText", 1);
    }
    /// <summary>
    /// Rebuilds the name list with the local nickname first, then the others in PlayerList order.
    /// Example: local B with PlayerList A, B, C gives B, A, C. A remote player sharing the local
    /// nickname is also skipped, which leaves the last slot null.
    /// </summary>
    void UpdateCurrentPlayerListener()
    {
        _CurrentPlayersInRoom = new string[PhotonNetwork.CurrentRoom.PlayerCount];
        if (_CurrentPlayersInRoom.Length>0)
        {
            _CurrentPlayersInRoom[0] = PhotonNetwork.NickName;
            int _NameIndex = 1;
            for (int i = 0; i < PhotonNetwork.PlayerList.Length; i++)
            {
                if (PhotonNetwork.NickName!=PhotonNetwork.PlayerList[i].NickName)
                {
                    _CurrentPlayersInRoom[_NameIndex] = PhotonNetwork.PlayerList[i].NickName;
                    _NameIndex++;
                }

            }
        }

    }
    /// <summary>
    /// First runs 30 s after joining, then polls every second while the room is open. The master
    /// client, while the waiting message shows, stops all timers and calls goToLobbyAction on its
    /// InRoomPhotonListener. Other clients keep polling until the room closes or they leave.
    /// </summary>
    public void WaitLimit()
    {
        if (PhotonNetwork.IsMasterClient && _PlayersInRoomMessage.activeSelf && PhotonNetwork.CurrentRoom.PlayerCount >= 1)
        {
            CancelInvoke();
            _CurrentPlayerListener.GetComponent<InRoomPhotonListener>().goToLobbyAction();
        }
        else if (PhotonNetwork.InRoom && PhotonNetwork.CurrentRoom.IsOpen)
        {
            Invoke("WaitLimit", 1);
        }
    }

    /// <summary>
    /// Makes the same transition as a full room does in UpdatePlayersInRoomText, without the
    /// capacity check.
    /// </summary>
    public void GoToLobby()
    {
        PhotonNetwork.CurrentRoom.IsOpen = false;
        _PlayersInRoomMessage.SetActive(false);
        _CameraToInugiSelection.GoToInugiSelection();
        CancelInvoke();
        _CountDownCount = 30;
        _CountDownText.text = _CountDownCount.ToString();
        Invoke("UpdateCountDownText", 1);
        Invoke("LoadGameScene", 30);
    }
    /// <summary>
    /// Returns the index in the freshly rebuilt list, so the local player is always 0; returns -1
    /// if the name is absent.
    /// </summary>
    public int GetPlayerIndex(string playerName)
    {
        UpdateCurrentPlayerListener();
        for (int i = 0; i < _CurrentPlayersInRoom.Length; i++)
        {
            if (playerName == _CurrentPlayersInRoom[i])
                return i;
        }
        return -1;
    }
    public void SelectInugi(int InugiSelection)
    {
        _CurrentPlayerListener.GetComponent<InRoomPhotonListener>().SetupInugiSelection(InugiSelection);
    }
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        CreateRoom();
    }
    /// <summary>
    /// Does nothing unless connected and ready. CreateRoom reads the mode flag set here, so it
    /// depends on this call having run first.
    /// </summary>
    public void CreateOrJoinRoom(bool isVersus)
    {
        if (PhotonNetwork.IsConnectedAndReady)
        {
            _PlayersInRoomMessage.SetActive(true);
            selection.infoPanel.SetActive(false);
            _PlayersInRoomMessageText.text = "Searching for match...";
            if (isVersus)
                selection.pveButton.gameObject.SetActive(false);
            else
                selection. pvpButton.gameObject.SetActive(false);
               

            PhotonNetwork.AutomaticallySyncScene = true;
            isVersusMatch = isVersus;
            FindObjectOfType<MatchSettings>()._MatchType = isVersus ? MatchTypes.Versus : MatchTypes.BossFight;
            ExitGames.Client.Photon.Hashtable Room = new ExitGames.Client.Photon.Hashtable();
            Room.Add(GAME_MODE_PROP_KEY, FindObjectOfType<MatchSettings>()._MatchType.ToString());
            PhotonNetwork.JoinRandomRoom(Room);
        }
    }
    public void CreateRoom()
    {
        RoomOptions roomOptions = new RoomOptions();
        FindObjectOfType<MatchSettings>()._MatchType = isVersusMatch ? MatchTypes.Versus : MatchTypes.BossFight;
        ExitGames.Client.Photon.Hashtable Room = new ExitGames.Client.Photon.Hashtable();
        Room.Add(GAME_MODE_PROP_KEY, FindObjectOfType<MatchSettings>()._MatchType.ToString());
        // Listing the key for the lobby is what lets JoinRandomRoom filter rooms on it.
        roomOptions.CustomRoomPropertiesForLobby = new string[] { GAME_MODE_PROP_KEY };
        roomOptions.CustomRoomProperties = Room;
        roomOptions.IsVisible = true;
        roomOptions.IsOpen = true;
        roomOptions.MaxPlayers = isVersusMatch ? (byte)6 : (byte)4;
        // A value of 0 lets the room be removed as soon as its last player leaves.
        roomOptions.EmptyRoomTtl = 0; 
        PhotonNetwork.CreateRoom(SystemInfo.deviceUniqueIdentifier, roomOptions, TypedLobby.Default);
    }
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        _LoadingView.SetActive(false);
        _PlayersInRoomMessage.SetActive(false);
    }
    /// <summary>
    /// Stops all pending Invoke timers, then leaves the room if in one; when a single player is
    /// counted, it also closes and hides the room.
    /// </summary>
    public void DisconnectQ()
    {
        CancelInvoke();
        if (PhotonNetwork.InRoom)
        {
            Debug.Log("Desconectando de la sala...");
            PhotonNetwork.LeaveRoom();

            if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
            {
                Debug.Log("La sala está vacía. Cerrando la sala...");
                PhotonNetwork.CurrentRoom.IsOpen = false;
                PhotonNetwork.CurrentRoom.IsVisible = false;
                PhotonNetwork.CurrentRoom.EmptyRoomTtl = 0;

            }
            else
            {
                Debug.Log("La sala tiene otros jugadores. Manteniéndola abierta...");
            }
        }
        else
        {
            Debug.Log("No estás en una sala de Photon.");
        }
    }
    /// <summary>
    /// Each call, retries included, shows the loader, calls LoadGame and pauses the theme. Only the
    /// master client, while its loading view is still hidden, closes the room and starts the
    /// delayed level load; every other call retries after 5 s. The CancelInvoke at the start keeps
    /// these retries from stacking.
    /// </summary>
    public void LoadGameScene()
    {
        CancelInvoke("LoadGameScene");
        loader.gameObject.SetActive(true);
        cargador.LoadGame();
        AudioManager.instance.Pause("CharacterSelectionTheme");
        if (PhotonNetwork.IsMasterClient && !_LoadingView.activeSelf)
        {
            PhotonNetwork.CurrentRoom.IsOpen = false;
            StartCoroutine(LoadigViewEntry());
            _LoadingView.SetActive(true);
        }
        else
            Invoke("LoadGameScene", 5);
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        _LoadingView.SetActive(false);
        _PlayersInRoomMessage.SetActive(false);
    }

    public override void OnCreatedRoom()
    {
        _LoadingView.SetActive(false);
        UpdatePlayersInRoomText();
    }

    public override void OnJoinedRoom()
    {
        Invoke("WaitLimit", 30);
        _CurrentPlayerListener= PhotonNetwork.Instantiate("InRoomPrefab", Vector3.zero, Quaternion.identity);
        UpdatePlayersInRoomText();
    }

    public override void OnLeftRoom()
    {
        _PlayersInRoomMessage.SetActive(false);
    }

    public override void OnPlayerEnteredRoom(Photon.Realtime.Player newPlayer)
    {
        UpdatePlayersInRoomText();
    }

    public override void OnPlayerLeftRoom(Photon.Realtime.Player otherPlayer)
    {
        UpdatePlayersInRoomText();
    }
    /// <summary>
    /// Waits 4 s, then loads Versus or Boss according to the match type. AutomaticallySyncScene,
    /// set when joining, makes the other clients follow the master's scene.
    /// </summary>
    IEnumerator LoadigViewEntry()
    {
        yield return new WaitForSeconds(4);
        if(FindObjectOfType<MatchSettings>()._MatchType == MatchTypes.Versus)
            PhotonNetwork.LoadLevel("Versus");
        else
            PhotonNetwork.LoadLevel("Boss");
    }
}
