/*
 * Runs the match on each client: it picks the mode from MatchSettings, ends the match by the rules
 * of that mode, and shows the result through FinishMatchInterface. Only the master client
 * registers the match with the backend and reports the final statistics; other clients learn the
 * ID and the reported flag through SetMatchID and SetMatchReported. Once _MatchContinues is
 * MatchFinish, the scoring and team checks stop changing state. In flag and control-point modes, a
 * timer that repeats every 30 seconds has the master revive dead players.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using TMPro;
using System;
using Scripts.GLOGS;
using Scripts.GAT;
using UnityEngine.Networking;

public class MatchManager : MonoBehaviour
{
    public MatchState _MatchContinues = MatchState.MatchStarted;
    public PhotonPlayerController _CurrentPlayer;
    /// <summary>
    /// The gat and glogs instances are created here and are not read anywhere in this class.
    /// </summary>
    readonly GAT gat = new GAT();
    readonly GLOGS glogs = new GLOGS();

    /// <summary>
    /// The string "Null" marks a match that is not yet registered. CheckMathOnDatabase compares
    /// against this value before it posts.
    /// </summary>
    string MatchID = "Null";//ID que se le retorna al servidor para actualizar el juego con los resultados
    /// <summary>
    /// Botes para la captura de banderas
    /// </summary>
    public GameObject[] _FlagZones;
    /// <summary>
    /// Botes para la modalidad de control de punto
    /// </summary>
    public GameObject _ControlPoint;
    /// <summary>
    /// Both scores count from the local player's point of view: "my team" is the team of
    /// _CurrentPlayer.
    /// </summary>
    private int _MyTeamPoints, _EnemyTeamPoints;
    /// <summary>
    /// Banner que muestra el score de los puntos marcados.
    /// </summary>
    public GameObject ScoreObject;
    [SerializeField] private AudioClip _ScoreSound;
    [SerializeField] private ManagerUIGamePlay _ManagerUIGamePlay;
    private void Awake()
    {
        for(int i=0; i < _FlagZones.Length; i++)
        {
            _FlagZones[i].SetActive(FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.CaptureFlag);
        }
        _ControlPoint.SetActive(FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.ControlPoint);
        if(FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.CaptureFlag || FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.ControlPoint)
        {
            ScoreObject.SetActive(true);
            // Starts the revive loop. RevivePlayerAction schedules itself again each time, so it
            // keeps running every 30 seconds in these two modes.
            Invoke("RevivePlayerAction", 30f);
            _Start = System.DateTime.Now;
        }
        // The one-second delay comes before the first attempt to register the match.
        Invoke("CheckMathOnDatabase", 1f);
    }
    public void RevivePlayerAction()
    {
        // Every client runs the timer, but only the master revives dead players. The check happens
        // before the next call is scheduled, so non-master clients keep ticking without doing
        // anything.
        if (_CurrentPlayer._IsMaster())
        {
            foreach (PhotonPlayerController _Player in FindObjectsOfType<PhotonPlayerController>())
            {
                if (!_Player.GetComponentInChildren<Health>().isAlive()) _Player.ReviveAction();
            }
        }
        Invoke("RevivePlayerAction", 30f);
    }

    public bool GameContinues()
    {
        if (_MatchContinues == MatchState.MatchFinish) { return false; }
        return true;
    }
    /// <summary>
    /// Each call can also try the registration again while MatchID is still "Null". After that it
    /// hands off to the check for the current mode; capture-flag and control-point end through the
    /// scoring methods instead.
    /// </summary>
    public void CheckGameStatus()
    {
        //1. Verificar el estado del juego en la base de datos 
        CheckMathOnDatabase();
        //comprobaciones para los modos diferentes de juego
        switch(FindObjectOfType<MatchSettings>().GetMatchType())
        {
            case MatchTypes.DeathMatch:
                CheckGameStatusByDeathMatch(); //Jugadores vs PC , el primero en llegar a 10 kills gana, sino hay tiempo.
                break;
            case MatchTypes.TeamDeathMatch: //Jugadores vs Jugadores, el equipo que tenga todos sus integrantes muertos , pierde la partida.
                CheckGameStatusByTeamDeathMatch();
                break;
            case MatchTypes.CaptureFlag: // - En test de capturar la Bandera
            case MatchTypes.ControlPoint:// - En test de captura el punto
                break;
            case MatchTypes.BossFight:// - Test de Boss fight
                CheckGameBoss();
                break;
        }
        
    }

    /// <summary>
    /// A boss death always counts as a win for the local player.
    /// </summary>
    public void CheckMatchBossDied()
    {
        _MatchContinues = MatchState.MatchFinish;
        StartCoroutine(FindObjectOfType<FinishMatchInterface>().ShowResults(true));
        CheckMatchReportedOnDatabase();
    }
    public void CheckGameBoss()
    {
        // Looks at every object tagged "Player". If none are found, PlayersAreDie stays true and
        // the match ends as a loss.
        GameObject[] _Players = GameObject.FindGameObjectsWithTag("Player");
        bool PlayersAreDie = true;
        for (int i = 0; i < _Players.Length; i++)
        {
            if (_Players[i].GetComponentInChildren<Health>().isAlive())
            {
                PlayersAreDie = false;
            }
        }
        if (PlayersAreDie)
        {
            _MatchContinues = MatchState.MatchFinish;
            StartCoroutine(FindObjectOfType<FinishMatchInterface>().ShowResults(false));
            CheckMatchReportedOnDatabase();
        }
    }
    /// <summary>
    /// INUGI ARENA: Comprobar el estado del juego con modo de jugador contra jugador, el juego parara cuando se eliminen todos los rivales
    /// </summary>
    public void CheckGameStatusByTeamDeathMatch()
    {
        int MyNumber = 0;
        int EnemyNumber = 0;
        // Stays 0 unless one of the listed controllers reports _IsMine. When that happens, the
        // team is read from _CurrentPlayer, not from that controller.
        int PlayerTeam = 0;
        PhotonPlayerController[] Players = FindObjectsOfType<PhotonPlayerController>();

        for(int i=0;i< Players.Length; i++)
        {
            if (Players[i].GetComponentInChildren<Health>().isAlive())
            {
                // Team 1 is counted as MyNumber and any other team as EnemyNumber, so the names
                // follow team numbers and not the local player's side.
                if (Players[i].GetTeam() == 1)
                {
                    MyNumber++; 
                }
                else
                {
                    EnemyNumber++;
                }      
            }
            if (Players[i].GetComponent<PhotonPlayerController>()._IsMine())
            {
                PlayerTeam = _CurrentPlayer.GetTeam();
            }
        }
        if (_MatchContinues == MatchState.MatchStarted)
        {
            // Team 1 wiped out means team 2 won. Example: local team 2 → ShowResults(true). This
            // branch is checked first, so if both counts are 0, team 2 is declared the winner.
            if (MyNumber == 0)
            {
                _MatchContinues = MatchState.MatchFinish;
                StartCoroutine(FindObjectOfType<FinishMatchInterface>().ShowResults(PlayerTeam == 2));
                CheckMatchReportedOnDatabase();
                
            }
            else if (EnemyNumber == 0)
            {
                _MatchContinues = MatchState.MatchFinish;
                StartCoroutine(FindObjectOfType<FinishMatchInterface>().ShowResults(PlayerTeam == 1));
                CheckMatchReportedOnDatabase();
            }
        }
        
    }

    public void CheckGameStatusByDeathMatch()
    {
        foreach (KeyValuePair<string, PlayerStadistics> _StadisticsPlayers in FindObjectOfType<InGameStatsManager>()._MatchStadistics)
        {
            // A player's kills must equal exactly 10 to end the match. Only the local player's
            // controller decides, and the local player wins when their name matches the key of
            // that statistics entry.
            if(_StadisticsPlayers.Value._KillsCount == 10)
            {
                PhotonPlayerController[] Players = FindObjectsOfType<PhotonPlayerController>();
                for (int i = 0; i < Players.Length; i++)
                {
                    // Checking MatchStarted here means a second entry with 10 kills cannot show
                    // results or report a second time.
                    if (Players[i]._IsMine() && _MatchContinues == MatchState.MatchStarted)
                    {
                        _MatchContinues = MatchState.MatchFinish;
                        StartCoroutine(FindObjectOfType<FinishMatchInterface>().ShowResults(Players[i]._PlayerName() == _StadisticsPlayers.Key));
                        CheckMatchReportedOnDatabase();
                        
                    }
                }
                
            }
        }
    }

    public void SetMatchID(string ID)
    {
        MatchID = ID;
    }

    bool MatchReported = false;
    public void SetMatchReported()
    {
        MatchReported = true;
    }
    private void CheckMathOnDatabase()
    {
        if (MatchID == "Null")
        {
            // Registration runs only on the master client. Other clients get the ID through
            // SetMatchID after the master broadcasts it.
            if (_CurrentPlayer._IsMaster()) StartCoroutine(RegisterMatchPost());
        }
    }
    private void CheckMatchReportedOnDatabase()
    {

        // MatchReported stops the master from posting the statistics twice. The flag is also set
        // remotely through SetMatchReported.
        if (!MatchReported && _CurrentPlayer._IsMaster())
        {
            StartCoroutine(ReportMatchPost());//Make a GM call to save all match logs on database
        }
        
    }
    [System.Serializable]
    public class RegisterMatchResult
    {
        public string msg;
        public string gameId;
    }
    private IEnumerator RegisterMatchPost()//Call api/functions and receive the gameId Property to match logs folder  
    {
        WWWForm _Form = new WWWForm();
        Debug.Log("cantidad jugadores " + PhotonNetwork.PlayerList.Length);
        // Builds the JSON array by hand. Nicknames A and B become ["A","B"]. It reads index 0
        // directly, so the player list must not be empty.
        string GetPlayerList = "[\"" + PhotonNetwork.PlayerList[0].NickName + "\"";
        for(int i = 1; i < PhotonNetwork.PlayerList.Length; i++)
        {
            GetPlayerList += ",\""+ PhotonNetwork.PlayerList[i].NickName + "\"";
        }
        GetPlayerList += "]";
        _Form.AddField("players", GetPlayerList);
        switch (FindObjectOfType<MatchSettings>().GetMatchType())
        {
            case MatchTypes.DeathMatch:
                _Form.AddField("type", "deathmatch");
                break;
            case MatchTypes.TeamDeathMatch:
                _Form.AddField("type", "teamdeathmatch");
                break;
            // Every other mode, including flags, control point and boss, is sent as "default".
            default:
                _Form.AddField("type", "default");
                break;
        }
        using (UnityWebRequest www = UnityWebRequest.Post("https://match-backend.example/createGame", _Form))
        {
            yield return www.SendWebRequest();
            // Failures are only logged. MatchID stays "Null", so a later CheckGameStatus on the
            // master posts again.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                Debug.Log("Resultado es " + www.downloadHandler.text);
                var GetData = JsonUtility.FromJson<RegisterMatchResult>(www.downloadHandler.text);
                // The ID is accepted only when msg matches this exact success text. Any other
                // reply is logged and otherwise ignored.
                if (GetData.msg == "Juego creado correctamente")
                {
                    MatchID = GetData.gameId;
                    // Sends the new ID to the other players so that any client can use it when
                    // reporting results.
                    _CurrentPlayer.SetupMatchID(MatchID); // Notify to another players that Match ID have a data to save the match results.
                    
                }
            }
        }
    }

    [System.Serializable]
    public class ReportMatchBody
    {
        public string gameId;
        public  List<ReportMatchGameData> gameData = new List<ReportMatchGameData>();
        //Lista de jugadores y cada dato en las estadisticas de los jugadores
        
    }
    [System.Serializable]
    public class ReportMatchGameData
    {
        public string playerId;
        public PlayerStadistics stadistics;
    }

    private IEnumerator ReportMatchPost()
    {
        WWWForm _Form = new WWWForm();
        _Form.AddField("gameId", MatchID);
        ReportMatchBody GetData = new ReportMatchBody();
        // One entry per key in the in-game statistics dictionary, with the key used as playerId.
        foreach (KeyValuePair<string, PlayerStadistics> _StadisticsPlayers in FindAnyObjectByType<InGameStatsManager>()._MatchStadistics)
        {
            ReportMatchGameData SaveData = new ReportMatchGameData();
            SaveData.playerId = _StadisticsPlayers.Key;
            SaveData.stadistics = _StadisticsPlayers.Value;
            GetData.gameData.Add(SaveData);
        }
        
        // The statistics travel as a single JSON string inside the form field "gameData", not as
        // the request body.
        _Form.AddField("gameData", JsonUtility.ToJson(GetData));
        using (UnityWebRequest www = UnityWebRequest.Post("https://match-backend.example/gameStadistics", _Form))
        {
            yield return www.SendWebRequest();
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debug.Log(www.error);
            }
            else
            {
                var GetResult = JsonUtility.FromJson<RegisterMatchResult>(www.downloadHandler.text);
                if (GetResult.msg == "Estadisticas guardadas correctamente")
                {
                    // Marks the match as reported both locally and on the other clients, so
                    // CheckMatchReportedOnDatabase will not post again.
                    MatchReported = true;
                    _CurrentPlayer.SetupMatchReported();
                }

            }
        }
    }
    private System.DateTime _Start;
    
    /// <summary>
    /// Flag captures end the match at 5 points. The sound and the score banner still update on the
    /// capture that decides the match, because they run after the win check.
    /// </summary>
    public void GetFlagPoint(bool isMyTeam)
    {
        if (_MatchContinues == MatchState.MatchStarted)
        {
            if (isMyTeam)
            {
                _MyTeamPoints++;
            }
            else
            {
                _EnemyTeamPoints++;
            }
            if (_MyTeamPoints >= 5)
            {
                StartCoroutine(FindObjectOfType<FinishMatchInterface>().ShowResults(true));
                _MatchContinues = MatchState.MatchFinish;
            }else
            if (_EnemyTeamPoints >= 5)
            {
                StartCoroutine(FindObjectOfType<FinishMatchInterface>().ShowResults(false));
                _MatchContinues = MatchState.MatchFinish;
            }
            FindObjectOfType<SoundManager>().PlaySound(_ScoreSound, _CurrentPlayer.transform.GetChild(0).position, false);
            _ManagerUIGamePlay.SetScore(_MyTeamPoints, _EnemyTeamPoints);
        }
    }
    /// <summary>
    /// Control-point scoring turns the team number into my or enemy by comparing it with
    /// _CurrentPlayer's team. The match ends at 250 points.
    /// </summary>
    public void AddPointToScore(int GetTeam)
    {
        bool isMyTeam = GetTeam == _CurrentPlayer.GetTeam();
        if (_MatchContinues == MatchState.MatchStarted)
        {
            if (isMyTeam)
            {
                _MyTeamPoints++;
            }else
            {
                _EnemyTeamPoints++;
            }
            if (_MyTeamPoints >= 250)
            {
                StartCoroutine(FindObjectOfType<FinishMatchInterface>().ShowResults(true));
                _MatchContinues = MatchState.MatchFinish;
            }else
            if (_EnemyTeamPoints >= 250)
            {
                StartCoroutine(FindObjectOfType<FinishMatchInterface>().ShowResults(false));
                _MatchContinues = MatchState.MatchFinish;
            }
            _ManagerUIGamePlay.SetScore(_MyTeamPoints, _EnemyTeamPoints);
        }
        
    }

    /// <summary>
    /// The numeric values are set explicitly. Only MatchStarted and MatchFinish are used in this
    /// class.
    /// </summary>
    public enum MatchState
    {
        MatchStarting = 0,
        MatchStarted = 1,
        MatchFinish = 2
    }
   
}
