/*
 * Sends this button's sibling index to PetMenu.SetSkin as the skin code.
 */
using UnityEngine;

public class ButtonPetSkin : MonoBehaviour
{
    internal PetMenu _petMenu;

    public void SelectPetSkin()
    {
        int _Code = transform.GetSiblingIndex();
        _petMenu.SetSkin(_Code);
    }
}
