/*
 * Asset made from the PlayerDataCharacter menu entry, holding a character's prefab, name,
 * portrait, skin sprites and colors.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New PlayerConfig", menuName = "PlayerDataCharacter", order = 51)]
public class PlayerDataCharacter : ScriptableObject
{
    public GameObject prefabCharacter;
    public string NameCharacter;
    public Sprite ImgCharacter;
    public Sprite[] Skins;
    public Color[] CharacterColor;
}
