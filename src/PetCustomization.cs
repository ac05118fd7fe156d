/*
 * Shows the preview of the player's chosen pet in two parallel preview sets and applies skins to
 * it. OnEnable asks MatchSettings for the pet's index, and SetPetIndex activates that slot in both
 * arrays and stores it in PetIndex. SetSkin then uses PetIndex, so both arrays must share the same
 * index order.
 */
using UnityEngine;

public class PetCustomization : MonoBehaviour
{
    public GameObject[] _PreviewsObjects;
    public GameObject[] _PreviewsObjects_Menu;

    int PetIndex;
    private void OnEnable()
    {
        SetPetIndex(FindAnyObjectByType<MatchSettings>().GetPetIndex(FindAnyObjectByType<MatchSettings>().GetPlayerPet()));
    }

    public void SetSkin(int Index)
    {
        _PreviewsObjects[PetIndex].GetComponent<PetSkinControl>().SetSkins(Index);
        _PreviewsObjects_Menu[PetIndex].GetComponent<PetSkinControl>().SetSkins(Index);
    }

    public void SetPetIndex(int Index)
    {
        for (int i = 0; i < _PreviewsObjects.Length; i++)
        {
            _PreviewsObjects[i].SetActive(Index == i);
        }

        for (int i = 0; i < _PreviewsObjects_Menu.Length; i++)
        {
            _PreviewsObjects_Menu[i].SetActive(Index == i);
        }

        PetIndex = Index;

        // Every pet change resets the preview to skin 0.
        SetSkin(0);
    }
}
