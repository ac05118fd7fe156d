/*
 * Each frame writes health and the active weapon's magazine and reserve counts to UI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiReader : MonoBehaviour
{
    public WeaponSystem waepon;
    public Health health;
    public Text ammoText;
    public Text healthText;


    void Update()
    {
        if(health != null){
            healthText.text = health.currentHealth.ToString();
        }

        if (waepon != null)
        {
            // Shows the rifle's counts whenever it is active, otherwise the pistol's, e.g. 12/60
            // for 12 loaded and 60 in reserve.
            if (waepon.weaponRifle.gameObject.activeSelf)
            {
                ammoText.text = waepon.weaponRifle.bulletAmount.ToString() + "/" + waepon.weaponRifle.bulletTotal.ToString();
            }
            else
            {            
                ammoText.text = waepon.weaponPistol.bulletAmount.ToString() + "/" + waepon.weaponPistol.bulletTotal.ToString();
            }
           
        }
    }
}
