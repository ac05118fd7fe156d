/*
 * Shows the end-of-match screen and later returns the player to the menu. ShowResults runs as a
 * coroutine. In solo-versus-AI matches it first requests a GMMR reward and a log entry. It then
 * unlocks the cursor, waits, fills the result text and one row per player from InGameStatsManager,
 * leaves the Photon room and passes the local player's stats to the DataUser tagged "LocalData".
 * GoBackToLobby is wired to the back button, which appears three seconds later; it waits until the
 * room has been left and then loads the menu scene.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Photon.Pun;

public class FinishMatchInterface : MonoBehaviour
{
    public InGameStatsManager _InGameStatsManager;
    public GameObject _ResultsUI;
    public GameObject _GoBackButton;
    public TextMeshProUGUI _MainResultText;
    public TextMeshProUGUI _KillsText;
    public TextMeshProUGUI _DamageText;
    public TextMeshProUGUI _AssistanceText;
    public TextMeshProUGUI _HeadshotText;
    public TextMeshProUGUI _DeathText;
    public GameObject win;
    public GameObject lose;

    /**** References ****/
    [Header("References")]
    public Transform fatherPlayers;
    public GameObject prefabPlayer;
    public DataUser dataUser;

    public IEnumerator ShowResults(bool _IsVictory)
    {
        // send the GMMR to every client
        if (FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.SoloVsAi)
        {
            yield return new WaitForSeconds(1.5f);
            // A victory yields 20 and a defeat 5, and the same choice sets the amount passed to
            // TransferGMMR below.
            string _LogType = (_IsVictory) ? "You won the game and got 20 GMMR" : "You lost the game and got 5 GMMR";
            StartCoroutine(gat.TransferGMMR((_IsVictory) ? (byte)20 : (byte)5, PlayerPrefs.GetString("MyAddress")));
            StartCoroutine(glogs.LogActionRoutine(PlayerPrefs.GetString("MyAddress"), _LogType));
        }

        //Clear things 
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        // Results appear two seconds after this point, which is 3.5 seconds after the call in
        // solo-versus-AI matches.
        yield return new WaitForSeconds(2);

        _MainResultText.color = (_IsVictory) ? Color.green : Color.red;

        switch (FindObjectOfType<MatchSettings>().GetMatchType())
        {
            case MatchTypes.SoloVsAi:
                _MainResultText.text = (_IsVictory) ? "YOU WIN" : "YOU LOSE";

                break;

            case MatchTypes.BossFight:
                _MainResultText.text = (_IsVictory) ? "YOU WIN" : "YOU LOSE";

                break;

            default:
                _MainResultText.text = (_IsVictory) ? "YOUR TEAM WINS" : "YOUR TEAM LOSE";
                break;
        }

        UpdatePlayersList();

        _ResultsUI.SetActive(true);
        VictoryImg(_IsVictory);
        // Leaving the room here is what lets the wait loop in GoOut finish later.
        PhotonNetwork.LeaveRoom();


        Invoke("ShowButton", 3);
        // Stats are looked up by the local player's nickname, so the stats table needs an entry
        // under that key.
        ReceiveStadisticts(_InGameStatsManager._MatchStadistics[PhotonNetwork.LocalPlayer.NickName], _IsVictory);

        
    }

    void ReceiveStadisticts(PlayerStadistics _Stats, bool _IsVictory)
    {
        dataUser = GameObject.FindGameObjectWithTag("LocalData").GetComponent<DataUser>();
        dataUser.ReceiveStadisticts(_Stats, _IsVictory);
    }

    void VictoryImg(bool victory)
    {
        if (victory)
        {
            win.SetActive(true);
            lose.SetActive(false);
        }
        else
        {
            win.SetActive(false);
            lose.SetActive(true);
        }
    }


    void UpdatePlayersList()
    {
        foreach (var _IteamInfo in _InGameStatsManager._MatchStadistics)
        {
            GameObject _Prefab = Instantiate(prefabPlayer, fatherPlayers);
            // Damage is stored as a float and rounded to the nearest whole number for display.
            _Prefab.GetComponent<ScoreDataPlayer>().SetDataUI(_IteamInfo.Key, _IteamInfo.Value._KillsCount, Mathf.RoundToInt(_IteamInfo.Value._DamageCount), _IteamInfo.Value._AssistanceCount, _IteamInfo.Value._Headshots, _IteamInfo.Value._DeathCount);
        }
    }


    void ShowButton()
    {
        _GoBackButton.SetActive(true);
    }
    public void GoBackToLobby()
    {
        StartCoroutine(GoOut());
    }

    private readonly Scripts.GAT.GAT gat = new Scripts.GAT.GAT();
    private readonly Scripts.GLOGS.GLOGS glogs = new Scripts.GLOGS.GLOGS();

    IEnumerator GoOut()
    {
        // Polls once per frame until PhotonNetwork reports no current room, so the scene change
        // only happens after the LeaveRoom call in ShowResults has taken effect.
        while(PhotonNetwork.CurrentRoom != null)
        {
            yield return null;
        }

        AudioManager.instance.Pause("BossTheme");
        AudioManager.instance.Pause("MatchTheme");


        SceneManager.LoadScene("DemoMenu");
    }
}
