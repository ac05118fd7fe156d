/*
 * Applies a skin material by index; in gameplay, the weapon name chooses which saved PlayerPrefs
 * skin is applied at start.
 */
using UnityEngine;

public class WeaponSkinControl : MonoBehaviour
{
    public MeshRenderer _MeshRenderer;
    public Material[] _SkinsMaterials;

    int CurrentIndex;

    public bool gamePlay;
    public string weapon;

    private void Start()
    {
        if (gamePlay)
        {
            switch (weapon)
            {
                case "Gun":

                    Debug.Log("subfusil");

                    // GetInt returns 0 when the key is missing, so a weapon with no saved skin
                    // gets the first material.
                    SetSkins(PlayerPrefs.GetInt("SkinGun"));

                    break;

                case "SubFusil":

                    Debug.Log("subfusil");

                    SetSkins(PlayerPrefs.GetInt("SkinSubFusil"));

                    break;

                // Any other weapon name keeps its default material.
                default:
                    break;
            }
        }
    }

    public void SetSkins(int Code)
    {
        Debug.Log(Code + "SKIN");
        _MeshRenderer.GetComponent<Renderer>().material = _SkinsMaterials[Code];
    }
}
