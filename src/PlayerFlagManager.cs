/*
 * Tracks whether this player carries the flag and keeps FlagItem, the on-player flag model and the
 * target FlagBase in step. Awake records the flag's start position, shows the flag object for this
 * player's team, and picks a base whose team differs from the player's. Picking up, dropping and
 * returning the flag go through SetPlayerHasFlag, SetPlayerLoseFlag and ReturnFlagToBase.
 */
using UnityEngine;

public class PlayerFlagManager : MonoBehaviour
    {
        private  bool _PlayerHasFlag;
        public FlagBase _CurrentBase;
        [SerializeField] PhotonPlayerController _PhotonPlayerController;

        public GameObject _FlagOnPlayer;
        public FlagItem _FlagItem;

        public GameObject[] _FlagObject;
        private void Awake()
        {

           _FlagItem.CheckInitialData();

        GameObject[] _Bases = GameObject.FindGameObjectsWithTag("FlagBase");

        // Team numbers start at 1: team 1 shows _FlagObject[0] and team 2 shows _FlagObject[1].
        _FlagObject[_PhotonPlayerController.GetTeam() - 1].SetActive(true);

        for (int i = 0; i < _Bases.Length; i++)
                {
                    // When several bases belong to other teams, the last one found is kept.
                    if(_Bases[i].GetComponent<FlagBase>()._TeamID != _PhotonPlayerController.GetTeam())
                {
                    _CurrentBase = _Bases[i].GetComponent<FlagBase>();
                }
                }
        }

        public void SetFlagStatus(bool _Status)
        {
            if (_Status)
                SetPlayerHasFlag();
            else
                SetPlayerLoseFlag();
        }

        public void SetPlayerHasFlag()
        {
            _PlayerHasFlag = true;
            _FlagItem.ResetFlag();
            _FlagOnPlayer.SetActive(true);
            _CurrentBase.GiveFlagToPlayer(this);
        }
        public void SetPlayerLoseFlag()
        {
            _FlagItem.ReleaseFlag();
        _PlayerHasFlag = false;
        }
        public void ReturnFlagToBase()
        {
        _PlayerHasFlag = false;
        _FlagItem.ResetFlag();
        _FlagOnPlayer.SetActive(false);
        _CurrentBase.RemoveFlagFromPlayer();
    }
        public bool HasFlag() {  return _PlayerHasFlag; }
    }
