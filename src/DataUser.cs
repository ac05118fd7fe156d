/*
 * Holds the logged-in player's record in services and is where menus and match results change it.
 * The setters and ReceiveStadisticts edit services.data in place. SaveData stamps the session time
 * and has DatabaseManager upload the whole services object. LoadCurrenData pushes the equipped
 * character, pet and weapon, with their skins, into the three menus, then has MatchSettings read
 * the user.
 */
using UnityEngine;
using Proyecto26;
using System;

[Serializable]
public class Servicess
{
    public string[] dato;
}

[Serializable]
public class Datas
{
    public string[] NickName;

    
}

public class DataUser : MonoBehaviour
{   
    public string path;
    public string jsonString;

    [Header("ManagerData")]
    public CharacterMenu _CharacterMenu;
    public PetMenu _PetMenu;
    public WeaponMenu _WeaponMenu;

    public bool Set;

    /// <summary>
    /// DatabaseManager replaces this object wholesale after a successful fetch, so any reference
    /// kept to the earlier instance no longer reflects the loaded record.
    /// </summary>
    public Services<Data> services = new Services<Data>();
    public DatabaseManager database;

    /// <summary>
    /// Changes memory only; nothing is stored until SaveData runs.
    /// </summary>
    public void SetPlayerPet(string PetName)
    {
        services.data.DataCurrent.CurrentPet = PetName;
    }

    public void SetPlayerCharacter(string CharacterName)
    {
        services.data.DataCurrent.CurrentCharacter = CharacterName;
    }

    public void LoadCurrenData() 
    {
        _CharacterMenu.LoadDataCharacter(services.data.DataCurrent.CurrentCharacter, services.data.DataCurrent.CurrentCharacterSkin);
        _PetMenu.LoadDataPet(services.data.DataCurrent.CurrentPet, services.data.DataCurrent.CurrentPetSkin);
        _WeaponMenu.LoadDataWeapon(services.data.DataCurrent.CurrentWeapon, services.data.DataCurrent.CurrentWeaponSkin);
        // Needs a MatchSettings component on this same GameObject, otherwise GetComponent returns
        // null here.
        this.GetComponent<MatchSettings>().GetDataUser();
    }

    internal void SaveData()
    {

        // Local long date, then " Hora:  ", then local long time, all formatted by the current
        // culture.
        services.data.DataInfo.LastSession = System.DateTime.Now.ToLongDateString() + " Hora:  " + System.DateTime.Now.ToLongTimeString();
        database.SavePostDataBase();

    }

    /// <summary>
    /// Adds one match's counts into the totals, counts exactly one win or one loss, then saves, so
    /// every call uploads the record; for example 10 stored kills plus 3 gives 13.
    /// </summary>
    internal void ReceiveStadisticts(PlayerStadistics _Stats, bool _IsVictoy)
    {
        services.data.playerStadistics._KillsCount += _Stats._KillsCount;
        services.data.playerStadistics._DeathCount += _Stats._DeathCount;
        services.data.playerStadistics._TeamDeathCount += _Stats._TeamDeathCount;
        services.data.playerStadistics._AssistanceCount += _Stats._AssistanceCount;
        services.data.playerStadistics._DamageCount += _Stats._DamageCount;
        services.data.playerStadistics._Headshots += _Stats._Headshots;

        if (_IsVictoy)
        {
            services.data.DataInfo.Wins += 1;
        }
        else
        {
            services.data.DataInfo.Lose += 1;

        }

        SaveData();

    }


}
