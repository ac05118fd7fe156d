/*
 * Passes this button's position among its siblings to CharacterMenu.SetPlayer as the character
 * code.
 */
using UnityEngine;

public class ButtonSelectCharacter : MonoBehaviour
{
    internal CharacterMenu _CharacterMenu;
    

    public void SelectCharacter()
    {
        int _Code = transform.GetSiblingIndex();
        _CharacterMenu.SetPlayer(_Code);
    }

}
