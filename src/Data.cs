/*
 * Serializable classes for one player's saved record: nickname, equipped items, owned items, match
 * statistics and session info. Services<Data> wraps the record under a single data field, which is
 * how DatabaseManager sends and reads it. DataUser changes the record in place between saves.
 */
using System;

[Serializable]
public class Services<T>
{
    /// <summary>
    /// The JSON key under which the whole record is stored and fetched matches this field name.
    /// </summary>
    public T data;
}

[Serializable]
public class Data
{
    public string NickName;
    public DataCurrent DataCurrent;
    public DataTotal DataTotal;
    public PlayerStadistics playerStadistics;
    public DataInfo DataInfo;
}

[Serializable]
public class DataCurrent
{
    public int CurrentBitcoin;
    public int CurrentMoney;
    public int CurrentLevel;
    public string CurrentCharacter;
    public int CurrentCharacterSkin;
    public string CurrentPet;
    public int CurrentPetSkin;
    public string CurrentWeapon;
    public int CurrentWeaponSkin;
}

[Serializable]
public class DataTotal
{
    public Character[] Characters;
    public string[] Pets;
    public Weapon[] Weapons;
    public string[] Gems;
}

[Serializable]
public class DataInfo
{
    public int CountLogin;
    public string LastSession;
    public int Wins;
    public int Lose;
}


[Serializable]
public class Character
{
    public int[] Skins;
    public string Name;
}

[Serializable]
public class Weapon
{
    public int[] Upgrades;
    public string Name;
    public int[] Skins;
}

[Serializable]
public class PlayerStadistics
{
    /// <summary>
    /// These counts are used both as the lifetime totals inside Data and as one match's counts,
    /// which DataUser adds into those totals.
    /// </summary>
    public int _KillsCount;
    public int _DeathCount;
    public int _TeamDeathCount;
    public int _AssistanceCount;
    public float _DamageCount;
    public int _Headshots;
}
