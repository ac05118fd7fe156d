/*
 * Tints every material of a character mesh with the color at the chosen skin index in
 * skinsColor.CharacterColor. Start reads the index from MatchSettings, and SetSkins supplies it
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterSkinControl : MonoBehaviour
{
    public SkinnedMeshRenderer _MeshRenderer;
    public PlayerDataCharacter skinsColor;
    public Color CharacterColor;

    public int currentSkin;

    // Start is called before the first frame update
    void Start()
    {


        currentSkin = FindAnyObjectByType<MatchSettings>().GetPlayerSkin();

        // Renderer.materials returns per-renderer material instances, so the tint changes this
        // model only.
        foreach (var mat in _MeshRenderer.materials)
        {
            mat.color = skinsColor.CharacterColor[currentSkin];
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetSkins(int Code)
    {
        Debug.Log("SET SKIN" + Code.ToString());
        // The index is also stored under the "CharacterSkin" PlayerPrefs key. It must be within
        // the bounds of CharacterColor.
        PlayerPrefs.SetInt("CharacterSkin", Code);

        Material[] mat = _MeshRenderer.materials;
        currentSkin = Code;
        foreach (var material in mat)
        {
            material.color = skinsColor.CharacterColor[Code];
        }
    }
}
