/*
 * Pet asset: PetMenu reads the UI group, and the GamePlay group holds the power prefab, the
 * in-match pet, per-skin materials and a countdown.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "New PlayerConfig", menuName = "PlayerPet", order = 51)]
public class PlayerDataPet : ScriptableObject
{
    [Header("UI")]
    public GameObject prefabPet;
    public string NamePet;
    public Sprite ImgPet;
    public Sprite[] Skins;
    public Sprite powerUI;

    [Header("GamePlay")]
    public GameObject prefabPower;
    public GameObject petGamePlay;
    public SkinsMaterials[] skinsMaterials;
    public float countdownTimer;

}

/// <summary>
/// Wraps one material array so each skin's materials serialize as one element, since Unity does not
/// serialize arrays of arrays.
/// </summary>
[System.Serializable]
public class SkinsMaterials{
    public Material [] materialSkin;
}
