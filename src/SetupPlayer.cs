/*
 * Loadout screen: each Set method highlights one button in its group by tinting it white and
 * clearing the others, then writes the chosen code into the scene's MatchSettings. OnEnable resets
 * the match type to 0 and re-applies the ability and weapon codes already stored there, so the
 * screen shows them each time it opens. The weapon setters also fill three stat bars from
 * _PlayerStats, indexed by the full weapon code.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using TMPro;

public class SetupPlayer : MonoBehaviour
{
    public Image[] _AbilityButtons;
    public Image[] _HandWeaponButtons;
    public Image[] _SemiWeaponButtons;
    public Image[] _HeavyWeaponButtons;
    public Image[] _GameTypeButtons;
    public Image[] _HandStats;
    public Image[] _SemiStats;
    public Image[] _HeavyStats;
    public PlayerStats[] _PlayerStats;
    public TextMeshProUGUI _Title;


    private void OnEnable()
    {
        SetGameType(0);
        SetAbility(FindObjectOfType<MatchSettings>()._PetAbility);
        SetHandWeapon(FindObjectOfType<MatchSettings>()._HandWeaponCode);
        SetSemiWeapon(FindObjectOfType<MatchSettings>()._SemiWeaponCode);
        SetHeavyWeapon(FindObjectOfType<MatchSettings>()._HeavyWeaponCode);
    }

    public void SetGameType(int Code)
    {
        for (int i = 0; i < _GameTypeButtons.Length; i++)
        {
            // A code outside the button range leaves every button cleared.
            _GameTypeButtons[i].color = i == Code ? Color.white : Color.clear;
        }
        // The int is cast straight to MatchTypes, so button order must follow the enum's values.
        FindObjectOfType<MatchSettings>()._MatchType = (MatchTypes)Code;
    }

    public void SetAbility(int Code)
    {
        for (int i = 0; i < _AbilityButtons.Length; i++)
        {
            _AbilityButtons[i].color = i == Code ? Color.white : Color.clear;
        }
        FindObjectOfType<MatchSettings>()._PetAbility = Code;
    }

    public void SetHandWeapon(int Code) 
    {
        for (int i = 0; i < _HandWeaponButtons.Length; i++)
        {
            _HandWeaponButtons[i].color = i == Code ? Color.white : Color.clear;
        }
        // Bar 0 is Damage/150, bar 1 is (2-FireRate)/2 and bar 2 is 1-Accuracy; Damage 75,
        // FireRate 0.5 and Accuracy 0.2 give 0.5, 0.75 and 0.8.
        _HandStats[0].fillAmount = _PlayerStats[Code].Damage / 150f;
        _HandStats[2].fillAmount = 1f - _PlayerStats[Code].Accuracy;
        _HandStats[1].fillAmount = (2f - _PlayerStats[Code].FireRate) / 2f;
        FindObjectOfType<MatchSettings>()._HandWeaponCode = Code;
    }

    public void SetSemiWeapon(int Code)
    {
        for (int i = 0; i < _SemiWeaponButtons.Length; i++)
        {
            // Semi codes start at 4: code 4 highlights button 0 and code 5 highlights button 1,
            // while _PlayerStats still uses the full code.
            _SemiWeaponButtons[i].color = (i == (Code - 4)) ? Color.white: Color.clear;
        }
        _SemiStats[0].fillAmount = _PlayerStats[Code].Damage / 150f;
        _SemiStats[2].fillAmount = 1f - _PlayerStats[Code].Accuracy;
        _SemiStats[1].fillAmount = (2f - _PlayerStats[Code].FireRate) / 2f;
        FindObjectOfType<MatchSettings>()._SemiWeaponCode = Code;
    }

    public void SetHeavyWeapon(int Code)
    {
        for (int i = 0; i < _HeavyWeaponButtons.Length; i++)
        {
            // Heavy codes start at 6, so code 6 highlights button 0.
            _HeavyWeaponButtons[i].color = (i == (Code - 6)) ? Color.white : Color.clear;
        }
        _HeavyStats[0].fillAmount = _PlayerStats[Code].Damage / 150f;
        _HeavyStats[2].fillAmount = 1f - _PlayerStats[Code].Accuracy;
        _HeavyStats[1].fillAmount = (2f - _PlayerStats[Code].FireRate) / 2f;
        FindObjectOfType<MatchSettings>()._HeavyWeaponCode = Code;
    }
}
