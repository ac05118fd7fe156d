/*
 * Networked front end for one player or bot. Each *Action method packs its argument, as JSON via
 * JsonUtility for class payloads, and sends a Photon RPC through _View. The matching [PunRPC]
 * method runs on the receiving clients and passes the work to health, weapon, flag, pet, stats or
 * match components. Most RPCs are AllBuffered, so clients that join later replay them. ShootRPC
 * goes to All without buffering. Awake uses ownership to set input, the name label and the map
 * icon.
 */
using Photon.Pun;
using System.Linq;
using TMPro;
using UnityEngine;

public class PhotonPlayerController : MonoBehaviourPun
{
    [SerializeField] PhotonView       _View;
    public    TextMeshPro     _PlayerNameText;
    [SerializeField] WeaponFire       _WeaponFire;
    [SerializeField] ShotControl      _ShotControl;
    WeaponManager    _PlayerStats;
    [SerializeField] Health           _HealthManager;
    [SerializeField] PlayerFlagManager _FlagManager;
    [SerializeField] PetPower _PetPower;
    [SerializeField] InputLocal _InputLocal;
    public GameObject _PlayerInput;
    [SerializeField] PlayerConfig _PlayerConfig;
    [SerializeField] WeaponSystem _WeaponSystem;
    public GameObject iconMap;
    [SerializeField] bool _IsABot;

    void Awake()
    {
        _PlayerStats = GetComponent<WeaponManager>();
        // Only the local human's own copy keeps its input object active. Remote players and bots
        // have theirs switched off.
        _PlayerInput.SetActive(_IsMine());
        _InputLocal.SetControllerStatus(_IsMine() && !_IsABot);

        // The local player hides its own name label and registers itself as MatchManager's current
        // player.
        if (_IsMine() && !_IsABot )
        {
            _PlayerNameText.gameObject.SetActive(false);
            FindObjectOfType<MatchManager>()._CurrentPlayer = GetComponent<PhotonPlayerController>();
            iconMap.SetActive(true);
        }
        // A bot's name is built the same way _PlayerName builds it.
        transform.name = _IsABot == false ?_PlayerName() : "Bot" + _View.GetInstanceID();
        _PlayerNameText.text = _PlayerName();
        // With GetTeam returning 2, (2 % 2) + 1 = 1 gives red. Team 1 gives 2, which gives green.
        // In DeathMatch every label is red.
        if (FindObjectOfType<MatchSettings>().GetMatchType() == MatchTypes.DeathMatch)
            _PlayerNameText.color = Color.red;
        else
            _PlayerNameText.color = ((GetTeam() % 2) + 1 == 1) ? Color.red : Color.green;
    }

    /// <summary>
    /// Each frame the label turns toward the locally spawned player. RotateTowards starts from this
    /// object's forward and turns at most 0.3 radians per second, and the label then blends 25% of
    /// the way toward that direction.
    /// </summary>
    void Update()
    {
        if (FindObjectOfType<SpawnPlayers>()._CurrentPlayer)
        {
            Vector3 direction = FindObjectOfType<SpawnPlayers>()._CurrentPlayer.transform.position - _PlayerNameText.transform.position;
            float speed = 0.3f;
            var step = speed * Time.deltaTime;
            var newforward = Vector3.RotateTowards(transform.forward, direction, step, 0.0f);
            _PlayerNameText.transform.rotation = Quaternion.Lerp(_PlayerNameText.transform.rotation ,Quaternion.LookRotation(newforward),0.25f);
        }
    }

    /// <summary>
    /// False for bots even when this client owns their view, so bots never take local-player paths.
    /// </summary>
    public bool _IsMine()
    {
        return (_View.IsMine && !_IsABot);
    }

    /// <summary>
    /// Bot logic runs only on the master client.
    /// </summary>
    public bool BotControl()
    {
        return _IsABot && _IsMaster();
    }
    
    public bool _IsBot()
    {
        return _IsABot;
    }

    public bool _IsMaster()
    {
        return PhotonNetwork.IsMasterClient;
    }

    public string _PlayerName()
    {
        if (_IsABot)
        {
            return "Bot" + _View.GetInstanceID();
        }
        return (_View.Owner.NickName);
    }

    public string _MainLocalPlayer()
    {
        return FindObjectOfType<MatchManager>()._CurrentPlayer._PlayerName();
    }

    public int GetID()
    {
        return _View.ViewID;
    }

    /// <summary>
    /// Humans alternate teams by actor number: actor 3 gives 3 % 2 + 1 = 2, and actor 4 gives 1.
    /// Bots are always team 2.
    /// </summary>
    public int GetTeam()
    {
        return _IsABot ? 2 : (_View.Owner.ActorNumber % 2) + 1;
    }

    /// <summary>
    /// The RPC moves the first child, not the root, on every client. The pet is moved after it.
    /// </summary>
    public void ResetPositionAction(Vector3 _GetPlayerPosition)
    {
        _View.RPC("ResetPositionRPC", RpcTarget.AllBuffered, _GetPlayerPosition);
    }
    [PunRPC]
    void ResetPositionRPC(Vector3 _GetPlayerPosition)
    {
        transform.GetChild(0).position = _GetPlayerPosition;
        _PlayerConfig.RefreshPetPosition();
    }

    public void SetPositionAction(Vector3 _GetPlayerPosition)
    {
        _View.RPC("SetPositionRPC", RpcTarget.AllBuffered, _GetPlayerPosition);
    }
    [PunRPC]
    void SetPositionRPC(Vector3 _GetPlayerPosition)
    {
        AudioManager.instance.Pause("MatchTheme");
        AudioManager.instance.Play("BossTheme");
        transform.GetChild(0).position = _GetPlayerPosition;
        _PlayerConfig.RefreshPetPosition();
    }

    public void SetupAction(ServerManager.LoginResultCurrentData _GetPlayerData)
    {
        // The login data is turned into JSON so it can travel as a string RPC parameter.
        string _DataToJson = JsonUtility.ToJson(_GetPlayerData);
        _View.RPC("SetupActionRPC", RpcTarget.AllBuffered, _DataToJson);
    }

    [PunRPC]
    void SetupActionRPC(string _GetPlayerData)
    {
        ServerManager.LoginResultCurrentData _LocalPlayerData = JsonUtility.FromJson<ServerManager.LoginResultCurrentData>(_GetPlayerData);
        _PlayerConfig.SetPlayerConfiguration(_LocalPlayerData);
        // The player's name is registered with the stats manager after the configuration is
        // applied.
        FindObjectOfType<InGameStatsManager>().CheckPlayer(_PlayerName());
    }

    public void SetupMatchID(string _MatchID)
    {
        _View.RPC("SetupMatchIDRPC", RpcTarget.AllBuffered, _MatchID);
    }

    [PunRPC]
    void SetupMatchIDRPC(string _MatchID)
    {
        FindObjectOfType<MatchManager>().SetMatchID(_MatchID);
    }

    public void SetupMatchReported()
    {
        _View.RPC("SetupMatchReportedRPC", RpcTarget.AllBuffered);
    }

    [PunRPC]
    void SetupMatchReportedRPC()
    {
        FindObjectOfType<MatchManager>().SetMatchReported();
    }

    #region Action
    public void ChangeWeaponAction()
    {
        _View.RPC("ChangeWeaponRPC", RpcTarget.AllBuffered);
    }
    [PunRPC]
    void ChangeWeaponRPC()
    {
        _WeaponSystem.ChangeWeapon();
    }

    public void ReloadWeaponAction()
    {
        _View.RPC("ReloadWeaponRPC", RpcTarget.AllBuffered);
    }
    [PunRPC]
    void ReloadWeaponRPC()
    {
        _WeaponSystem.ReloadWeapons();
    }
    /// <summary>
    /// All bullets of one shot share a single critical roll made on the sender. A
    /// CriticalPercentage of 0.25 makes about a quarter of shots critical. IsOneShot is false only
    /// for shotguns.
    /// </summary>
    public void ShootAction(Vector3[] FinalPoint, Vector3[] DestroyBulletRotation, Quaternion[] BulletRotation)
    {
        BulletStats _Data = new BulletStats()
        {
            FinalPoint = FinalPoint,
            DestroyBulletRotation = DestroyBulletRotation,
            BulletRotation = BulletRotation,
            IsOneShot = (_PlayerStats._CurrentStats.WeaponType != WeaponType.ShotGun),
            bulletVisualCode = _PlayerStats._CurrentStats.BulletVisualCode,

            BulletDamage = _WeaponSystem.CurrentWeapon().damage,
            BulletIsCritical = Random.value < _PlayerStats._CurrentStats.CriticalPercentage,
            BulletCriticalMultiplier = _PlayerStats._CurrentStats.CriticalMultiplier,

            BulletOwner = _PlayerName(),
            BulletTeam  = GetTeam()
        };

        string _DataToJson = JsonUtility.ToJson(_Data);
        // Shots are sent to All without buffering, so clients that join later do not replay old
        // shots.
        _View.RPC("ShootRPC", RpcTarget.All, _DataToJson);
    }
    [PunRPC]
    void ShootRPC(string _ReceiveBulletStats)
    {
        BulletStats _BulletData = JsonUtility.FromJson<BulletStats>(_ReceiveBulletStats);
        // _IsMine is evaluated on each receiver, so only the shooter's own client shows damage
        // numbers.
        _ShotControl.CreateShot(_BulletData, _IsMine());
    }

    public void DamageAction(Damage _Damage)
    {
        string _DataToJson = JsonUtility.ToJson(_Damage);
        _View.RPC("DamageRPC", RpcTarget.AllBuffered, _DataToJson);
    }
    [PunRPC]
    void DamageRPC(string _ReceiveDamageData)
    {
        Damage _Damage = JsonUtility.FromJson<Damage>(_ReceiveDamageData);
        FindObjectOfType<InGameStatsManager>().UpdateDamage(_Damage.DamageAmount, _Damage.DamageOwner);
        if (_Damage.isHeadshot)
        {
            FindObjectOfType<InGameStatsManager>().UpdateHeadshots(_Damage.DamageOwner);
        }
        FindObjectOfType<MatchManager>().CheckGameStatus();
        _HealthManager.TakeDamage(_Damage);
    }

    public void DeathAction(DeathData _ReceiveDeathData)
    {
        // A carried flag is released first, so its buffered RPC is queued ahead of DeathRPC.
        if (_FlagManager.HasFlag())
        {
            FlagAction(false);
        }

        string _DataToJson = JsonUtility.ToJson(_ReceiveDeathData);
        _View.RPC("DeathRPC", RpcTarget.AllBuffered, _DataToJson);
    }

    [PunRPC]
    void DeathRPC(string _ReceiveDeathData)
    {
        DeathData _Data = JsonUtility.FromJson<DeathData>(_ReceiveDeathData);

        // The kill is credited from the death data before this player's death count is updated and
        // the death is played out.
        FindObjectOfType<InGameStatsManager>().CheckKill(_Data);
        FindObjectOfType<InGameStatsManager>().UpdateDeaths(_PlayerName());
        _HealthManager.Death();
        FindObjectOfType<MatchManager>().CheckGameStatus();
    }

    public void ReviveAction()
    {
        _View.RPC("ReviveRPC", RpcTarget.AllBuffered);
    }
    [PunRPC]
    void ReviveRPC()
    {
        // For a bot, each receiving client asks SpawnPlayers for a new point. For a human, only
        // the owner does. Health is refilled on every client.
        if (_IsBot())
        {
            FindObjectOfType<SpawnPlayers>().ReallocateBots(this);
        }
        else if (_IsMine())
        {
            FindObjectOfType<SpawnPlayers>().ReallocatePlayer();
        }
        _HealthManager.RegenarateHealth();
    }

    public void MessageAction(string Message)
    {
        // The local nickname is prefixed to the message.
        _View.RPC("MessageRPC", RpcTarget.AllBuffered, PhotonNetwork.NickName + ": " + Message);
    }
    [PunRPC]
    void MessageRPC(string Message)
    {
        
    }

    public void FlagAction(bool Status)
    {
        _View.RPC("FlagRPC", RpcTarget.AllBuffered, Status);
    }

    [PunRPC]
    void FlagRPC(bool Status)
    {
        _FlagManager.SetFlagStatus(Status);
    }

    public void ReportFlagAction()
    {
        // Sends this player's team. Each receiver compares it with its own local team, found by
        // the same actor-number formula, and passes the result to GetFlagPoint.
        _View.RPC("ReportFlag", RpcTarget.AllBuffered, GetTeam());
    }

    [PunRPC]
    void ReportFlag(int _GetTeam)
    {
        _FlagManager.ReturnFlagToBase();
        FindObjectOfType<MatchManager>().GetFlagPoint(_GetTeam == (PhotonNetwork.LocalPlayer.ActorNumber % 2) + 1);
    }

    public void ControlPointAction()
    {
        _View.RPC("ControlPointRPC", RpcTarget.AllBuffered);
    }

    [PunRPC]
    void ControlPointRPC()
    {
        // Adds a point for this player's team.
        FindObjectOfType<MatchManager>().AddPointToScore(GetTeam());
    }

    public void ControlPetAction(PetPowerAction PetActionData)
    {
        string _DataToJson = JsonUtility.ToJson(PetActionData);
        _View.RPC("ControlPetActionRPC", RpcTarget.AllBuffered, _DataToJson);
    }

    [PunRPC]
    void ControlPetActionRPC(string PetActionData)
    {
        PetPowerAction _DataFromJson = JsonUtility.FromJson<PetPowerAction>(PetActionData);
        // The pet action is always handled as a wall build.
        _PetPower.BuildWall(_DataFromJson);//Build Wall.
    }

    public void HealingAction(int _Amount)
    {
        _View.RPC("HealingActionRPC", RpcTarget.AllBuffered, _Amount);
    }

    [PunRPC]
    void HealingActionRPC(int _Amount)
    {
        _HealthManager.Healing(_Amount);
    }
    #endregion
}
