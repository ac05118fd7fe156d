/*
 * Spawns the local player when the match starts and moves players and bots on revive. Start closes
 * and hides the room. In BossFight only the master creates room-owned boss and enemy objects, and
 * in deathmatch only the master creates filler bots. The local character, named by the prefab
 * string read in Awake, is created at a random point from the neutral or team list. The spawned
 * object is stored in _CurrentPlayer and registered with MatchManager.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class SpawnPlayers : MonoBehaviourPunCallbacks
{
    public GameObject _CurrentPlayer;
    public GameObject _CurrentBoss;
    public Transform  _BossSpawnPoint;
    public Transform[] _TeamOnePoints;
    public Transform[] _TeamTwoPoints;
    public Transform[] _NeutralPoints;
    public Transform[] _EnemySpawnPoints;
    public string currentPlayer;

    private void Awake()
    {
        currentPlayer = GameObject.FindGameObjectWithTag("LocalData").gameObject.GetComponent<MatchSettings>().CurrentUser.currentData.currentCharacter;
    }
    void Start()
    {
        // Closing and hiding the room stops new players from finding or joining it once spawning
        // begins.
        PhotonNetwork.CurrentRoom.IsOpen = false;
        PhotonNetwork.CurrentRoom.IsVisible = false;

        if (FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.BossFight && PhotonNetwork.IsMasterClient)
        {
            _CurrentBoss = PhotonNetwork.InstantiateRoomObject("FireBoss", _BossSpawnPoint.position, _BossSpawnPoint.rotation);
            for (int i = 0; i < _EnemySpawnPoints.Length; i++)
            {
                PhotonNetwork.InstantiateRoomObject("Cavecrasher", _EnemySpawnPoints[i].position, Quaternion.identity);
            }
        }
        if (FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.DeathMatch || FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.BossFight)
        {
            // The index is RoundToInt(Random.value * (n - 1)). With 4 points, index 0 needs a
            // value below about 0.167 and index 3 one of about 0.833 or more, so the end points
            // are half as likely as the middle ones. An empty list throws.
            _CurrentPlayer = PhotonNetwork.Instantiate(currentPlayer, _NeutralPoints[Mathf.RoundToInt(Random.value * (_NeutralPoints.Length - 1))].position, Quaternion.identity);
        }
        else if ((PhotonNetwork.LocalPlayer.ActorNumber % 2) + 1 == 1)
            _CurrentPlayer = PhotonNetwork.Instantiate(currentPlayer, _TeamOnePoints[Mathf.RoundToInt(Random.value * (_TeamOnePoints.Length - 1))].position, Quaternion.identity);
        else
            _CurrentPlayer = PhotonNetwork.Instantiate(currentPlayer, _TeamTwoPoints[Mathf.RoundToInt(Random.value * (_TeamTwoPoints.Length - 1))].position, Quaternion.identity);
        FindObjectOfType<MatchManager>()._CurrentPlayer = _CurrentPlayer.GetComponent<PhotonPlayerController>();

        if (PhotonNetwork.IsMasterClient && FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.DeathMatch)
        {
            // Fills deathmatch up to 5 participants: 2 players give 3 bots, and 5 or more give
            // none. Bots are room objects placed at team two points.
            for (int i = 0; i < 5 - PhotonNetwork.CurrentRoom.PlayerCount; i++)
            {
                PhotonNetwork.InstantiateRoomObject("Bot1", _TeamTwoPoints[Mathf.RoundToInt(Random.value * (_TeamTwoPoints.Length - 1))].position, Quaternion.identity);
            }
        }

    }

    public void ReallocatePlayer()
    {
        // In DeathMatch the reset goes out as a buffered RPC, 3 units above a team one point.
        // Other modes move the root transform locally.
        if (FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.DeathMatch)
        {
            _CurrentPlayer.GetComponent<PhotonPlayerController>().ResetPositionAction(_TeamOnePoints[Mathf.RoundToInt(Random.value * (_TeamOnePoints.Length - 1))].position + Vector3.up * 3);
        }
        else
        {
            if ((PhotonNetwork.LocalPlayer.ActorNumber % 2) + 1 == 1)
                _CurrentPlayer.transform.position = _TeamOnePoints[Mathf.RoundToInt(Random.value * (_TeamOnePoints.Length - 1))].position;
            else
                _CurrentPlayer.transform.position = _TeamTwoPoints[Mathf.RoundToInt(Random.value * (_TeamTwoPoints.Length - 1))].position;
        }
    }

    public void ReallocateBots(PhotonPlayerController botController)
    {
        // Bots are placed 3 units above a random team two point through a buffered RPC.
        botController.ResetPositionAction(_TeamTwoPoints[Mathf.RoundToInt(Random.value * (_TeamTwoPoints.Length - 1))].position + Vector3.up * 3);
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        int _TeamIndex = (newPlayer.ActorNumber % 2) + 1;
        int _LocalIndex = (PhotonNetwork.LocalPlayer.ActorNumber % 2) + 1;
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        int _TeamIndex = (otherPlayer.ActorNumber % 2) + 1;
        int _LocalIndex = (PhotonNetwork.LocalPlayer.ActorNumber % 2) + 1;
    }
}
