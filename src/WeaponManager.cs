/*
 * Tracks which of three loadout weapons (hand, semi, heavy) the local player holds, taking their
 * codes from MatchSettings and exposing that weapon's stats. UpdateWeapon steps through the slots
 * with wraparound.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
    public PlayerStats[] _Weapons;
    private int _CurrentWeapon;
    public PlayerStats _CurrentStats;

    int[] _AvaibleWeapons;

    private void Start()
    {
        // Only the owning player fills the slots; on other copies _AvaibleWeapons stays null, so
        // UpdateWeapon and GetWeaponName would throw.
        if(GetComponent<PhotonPlayerController>()._IsMine())
        {
            _AvaibleWeapons = new int[3];
            _AvaibleWeapons[0] = FindObjectOfType<MatchSettings>()._HandWeaponCode;
            _AvaibleWeapons[1] = FindObjectOfType<MatchSettings>()._SemiWeaponCode;
            _AvaibleWeapons[2] = FindObjectOfType<MatchSettings>()._HeavyWeaponCode;
            _CurrentWeapon = 0;
            _CurrentStats = _Weapons[_AvaibleWeapons[0]];
        }
    }

    /// <summary>
    /// Wraps slot indexes: slot 2 plus 1 goes to 0, and slot 0 minus 1 goes to 2.
    /// </summary>
    public void UpdateWeapon(int _Dir)
    {
        _CurrentWeapon += _Dir;
        if (_CurrentWeapon < 0) _CurrentWeapon = 2;
        if (_CurrentWeapon > 2) _CurrentWeapon = 0;
        _CurrentStats = _Weapons[_AvaibleWeapons[_CurrentWeapon]];
    }

    public string GetWeaponName()
    {
        return _Weapons[_AvaibleWeapons[_CurrentWeapon]].name;
    }
}
