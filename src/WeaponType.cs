/*
 * Kind of weapon in PlayerStats. Only shotguns are told apart (they fire several pellets); every other
 * weapon keeps the default value, which is not ShotGun.
 */
public enum WeaponType
{
    ShotGun = 1
}
