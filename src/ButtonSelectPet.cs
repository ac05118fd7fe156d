/*
 * Sends this button's sibling index to PetMenu.SetPet, which uses it as a _PlayerDataPet index.
 */
using UnityEngine;

public class ButtonSelectPet : MonoBehaviour
{
    internal PetMenu _petMenu;
  
    public void SelectPet()
    {
        int _Code = transform.GetSiblingIndex();
        _petMenu.SetPet(_Code);
    }
}
