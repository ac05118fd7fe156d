/*
 * Sends this button's sibling index to WeaponMenu.SetSkin as the selected skin code.
 */
using UnityEngine;

public class ButtonWeaponSkin : MonoBehaviour
{
    internal WeaponMenu _WeaponMenu;
   

    public void SelectWeaponSkin()
    {
        int _Code = transform.GetSiblingIndex();
        _WeaponMenu.SetSkin(_Code);
    }
}
