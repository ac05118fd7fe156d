/*
 * Logs this button's sibling index and sends it to WeaponMenu.SetWeapon as the weapon index.
 */
using UnityEngine;

public class ButtonSelectWeapon : MonoBehaviour
{
    internal WeaponMenu _WeaponMenu;
  
    public void SelectWeapon()
    {
        int _Code = transform.GetSiblingIndex();
        Debug.Log(_Code);
        _WeaponMenu.SetWeapon(_Code);
    }
}
