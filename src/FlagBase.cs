/*
 * One team's flag base. When the match is not finished and the touching player reports
 * _IsMaster(), an enemy touching the base while the flag is shown triggers FlagAction(true). A
 * team member carrying a flag triggers ReportFlagAction instead. GiveFlagToPlayer and
 * RemoveFlagFromPlayer hide or show the base flag and track which PlayerFlagManager holds it.
 */
using UnityEngine;

public class FlagBase : MonoBehaviour
{
    public GameObject _FlagObject;
    public int _TeamID;
    public MatchManager _MatchManager;

    PlayerFlagManager _CurrentPlayer;

    [SerializeField] AudioClip _LoseSound;
    [SerializeField] AudioClip _WinSound;

    private void OnTriggerEnter(Collider other) {

        if (other.tag == "Player" && _MatchManager._MatchContinues != MatchManager.MatchState.MatchFinish && other.GetComponentInParent<PhotonPlayerController>()._IsMaster()) {

            if(other.GetComponentInParent<PhotonPlayerController>().GetTeam () != _TeamID && _FlagObject.activeSelf)
            {
                other.GetComponentInParent<PhotonPlayerController>().FlagAction(true);
            }

            else if (other.GetComponentInParent<PlayerFlagManager>().HasFlag () && other.GetComponentInParent<PhotonPlayerController>().GetTeam () == _TeamID) {
                other.GetComponentInParent<PhotonPlayerController>().ReportFlagAction ();
            }
        }
    }

    /// <summary>
    /// Any previous holder's flag item is reset and hidden first, so only one holder is tracked at
    /// a time.
    /// </summary>
    public void GiveFlagToPlayer(PlayerFlagManager _PlayerFlagManager) {
        if (_CurrentPlayer)
        {
            _CurrentPlayer._FlagItem.ResetFlag();
            _CurrentPlayer._FlagItem.gameObject.SetActive(false);
        }
        // The lose clip plays on clients whose current player belongs to this base's team, and the
        // win clip plays on all others.
        FindObjectOfType<SoundManager>().PlaySound(_MatchManager._CurrentPlayer.GetTeam () == _TeamID ? _LoseSound : _WinSound, transform.position, false);

        _CurrentPlayer = _PlayerFlagManager;
        _FlagObject.SetActive(false);
    }

    public void RemoveFlagFromPlayer() {
        if (_CurrentPlayer)
        {
            _CurrentPlayer._FlagItem.ResetFlag();
            _CurrentPlayer._FlagItem.gameObject.SetActive(false);

            _CurrentPlayer = null;
        }
            
        _FlagObject.SetActive(true);
    }
}
