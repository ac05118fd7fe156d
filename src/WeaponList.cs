/*
 * Asset holding an inspector-assigned array of WeaponFire components.
 */
using UnityEngine;

[CreateAssetMenu(fileName ="ScriptableObject/WeaponList", menuName = "ScriptableObject/WeaponList")]
public class WeaponList : ScriptableObject
{
    
    [SerializeField]public WeaponFire[] waepons;
    
}
