/*
 * Weapon asset that WeaponMenu reads for its button image, name and skin sprites.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New PlayerConfig", menuName = "PlayerWeapon", order = 51)]
public class PlayerDataWeapon : ScriptableObject
{
    public GameObject prefabWeapon;
    public string NameWeapon;
    public Sprite ImgWeapon;
    public Sprite[] Skins;
}
