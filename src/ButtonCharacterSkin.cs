/*
 * Sends the parent's sibling index, not this button's own, to CharacterMenu.SetSkin as the skin
 * code.
 */
using UnityEngine;

public class ButtonCharacterSkin : MonoBehaviour
{
    internal CharacterMenu _CharacterMenu; 
   

    public void SelectSkin()
    {
        int _Code = transform.parent.GetSiblingIndex();
        Debug.Log(_Code);
        _CharacterMenu.SetSkin(_Code);
    }
}
