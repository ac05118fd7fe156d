/*
 * Keeps match statistics per player name (kills, deaths, assists, damage, headshots). After each
 * change it pushes the local player's kills, deaths and assists to the gameplay UI. This class
 * never records the names "Boss" and "Enemy"; any other name gets an entry on first use through
 * CheckPlayer. When the local player kills or dies in a GmmrUnrank match, it starts gat and glogs
 * coroutines with the address stored under the PlayerPrefs key "MyAddress".
 */
using Scripts.GAT;
using Scripts.GLOGS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGameStatsManager : MonoBehaviour
{
    public Dictionary<string, PlayerStadistics> _MatchStadistics = new Dictionary<string, PlayerStadistics>();
    [SerializeField] private MatchManager _MatchManager;

    [SerializeField] private ManagerUIGamePlay _ManagerUIGamePlay;

    GAT gat = new GAT();
    GLOGS glogs = new GLOGS();

    void Start()
    {
        // The serialized reference is replaced by whatever MatchManager is found in the scene.
        _MatchManager = FindObjectOfType<MatchManager>();
        UpdateKDA();
    }

    private PlayerStadistics CurrentPlayerStadistics()
    {
        // Creates the entry first, so the lookup does not miss for a local player who has no
        // recorded events yet.
        CheckPlayer(_MatchManager._CurrentPlayer._PlayerName());
        return _MatchStadistics[_MatchManager._CurrentPlayer._PlayerName()];
    }

    /// <summary>
    /// Returns false for "Boss" and "Enemy" without touching the dictionary; for any other name it
    /// adds a new PlayerStadistics if one is absent and returns true.
    /// </summary>
    public bool CheckPlayer(string CheckPlayer)
    {
        if (CheckPlayer == "Boss" || CheckPlayer == "Enemy")
        {
            return false;
        }
        if (!_MatchStadistics.ContainsKey(CheckPlayer))
        {
            _MatchStadistics.Add(CheckPlayer, new PlayerStadistics());
        }
        return true;
    }

    public void CheckKill(DeathData _DeathData)
    {
        // DamageActors[0] is credited with the kill and every later entry with an assist; for
        // example, [A, B, C] gives A one kill and B and C one assist each.
        UpdateKills(_DeathData.DamageActors[0]);
        for (int i = 1; i < _DeathData.DamageActors.Count; i++)
        {
            UpdateAssistance(_DeathData.DamageActors[i]);
        }
        UpdateKDA();
    }

    private void UpdateAssistance(string PlayerName)
    {
        if (CheckPlayer(PlayerName))
        {
            _MatchStadistics[PlayerName]._AssistanceCount++;
            UpdateKDA();
        }
    }

    public void UpdateDeaths(string PlayerName)
    {
        if (CheckPlayer(PlayerName))
        {
            _MatchStadistics[PlayerName]._DeathCount++;
            if (_MatchManager._CurrentPlayer._PlayerName() == PlayerName && FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.GmmrUnrank)
            {
                // Starts gat.RevokeGMMR with 3, but only when the dead player is the local one and
                // the match is GmmrUnrank.
                StartCoroutine(gat.RevokeGMMR(3, PlayerPrefs.GetString("MyAddress")));
                StartCoroutine(glogs.LogActionRoutine(PlayerPrefs.GetString("MyAddress"), "You died by a player and lost GMMR"));
            }
            UpdateKDA();
        }
    }

    private void UpdateKills(string PlayerName)
    {
        if (CheckPlayer(PlayerName))
        {
            _MatchStadistics[PlayerName]._KillsCount++;
            if (_MatchManager._CurrentPlayer._PlayerName() == PlayerName && FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.GmmrUnrank)
            {
                StartCoroutine(CallTransaction());
            }
            UpdateKDA();
        }
    }

    public void UpdateDamage(float DamageAmount, string PlayerName)
    {
        if (PlayerName == "Boss" || PlayerName == "Enemy") return;

        if (CheckPlayer(PlayerName))
        {
            _MatchStadistics[PlayerName]._DamageCount += DamageAmount;
            UpdateKDA();
        }
    }

    public void UpdateHeadshots(string PlayerName)
    {
        if (CheckPlayer(PlayerName))
        {
            _MatchStadistics[PlayerName]._Headshots++;
            UpdateKDA();
        }
    }

    private void UpdateKDA()
    {
        if (_MatchManager._CurrentPlayer)
        {
            _ManagerUIGamePlay.UpdateKDA(CurrentPlayerStadistics()._KillsCount, CurrentPlayerStadistics()._DeathCount, CurrentPlayerStadistics()._AssistanceCount);
        }
    }

    IEnumerator CallTransaction()
    {
        // Waits two seconds, then starts gat.TransferGMMR with 10 and the matching log entry.
        yield return new WaitForSeconds(2);
        StartCoroutine(gat.TransferGMMR(10, PlayerPrefs.GetString("MyAddress")));
        StartCoroutine(glogs.LogActionRoutine(PlayerPrefs.GetString("MyAddress"), "You killed a player and received GMMR"));

    }
}
