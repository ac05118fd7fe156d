/*
 * Hit-box that bullets, boss attacks and pet tornadoes hit. It belongs to a player, the boss or an enemy
 * found above it, refuses that one's own shots (the player's name, "Boss" or "Enemy") and, outside
 * DeathMatch, its own team's (the boss and enemies are team -1), and hands the damage into its owner's
 * damage path. A head hit-box marks the damage as a headshot.
 */
using UnityEngine;

public class BulletTarget : MonoBehaviour
{
    [SerializeField] bool _IsHead;

    public bool CanReceiveDamage(string Owner, int Team)
    {
        PhotonPlayerController _Player = GetComponentInParent<PhotonPlayerController>();
        string _Self = _Player ? _Player._PlayerName() : GetComponentInParent<BossController>() ? "Boss" : "Enemy";
        int _Team = _Player ? _Player.GetTeam() : -1;
        MatchSettings _Settings = FindObjectOfType<MatchSettings>();
        bool _DeathMatch = _Settings && _Settings.GetMatchType() == MatchTypes.DeathMatch;
        return Owner != _Self && (_DeathMatch || Team != _Team);
    }

    public int ReceiveDamage(float Amount, string Owner)
    {
        Damage _Damage = new Damage(Amount, Owner, _IsHead);
        PhotonPlayerController _Player = GetComponentInParent<PhotonPlayerController>();
        BossController _Boss = GetComponentInParent<BossController>();
        if (_Player)
            _Player.DamageAction(_Damage);
        else if (_Boss)
            _Boss.DamageAction(_Damage);
        else
            GetComponentInParent<EnemyPhotonController>().DamageAction(Amount);
        return Mathf.RoundToInt(Amount);
    }
}
