/*
 * Coordinates a character's rifle and pistol: the rifle counts as current while active, otherwise
 * the pistol. Switch and reload requests are checked here and passed to PhotonPlayerController.
 * ChangeWeapon and ReloadWeapons set animator triggers, and bullets are moved only when
 * animatorEvent.reload becomes true, which Update polls.
 */
using UnityEngine;

public class WeaponSystem : MonoBehaviour
{

    [SerializeField] private PhotonPlayerController photonPlayerController;

    public bool firstWeapon = true;
    public InputReader inputs;
    public Animator animator;
    public AnimatorEventReciber animatorEvent;
    public WeaponFire weaponRifle;
    public WeaponFire weaponPistol;

    public bool reloading;


    private void Start() {
        if (photonPlayerController._IsMine())
        {
            FindObjectOfType<ManagerUIGamePlay>().ChangeWeapon(weaponRifle.gameObject.activeSelf ==true ? "Rifle":"Pistol");
        }
    }

    public WeaponFire CurrentWeapon()
    {
        if (!weaponRifle.gameObject.activeSelf)
        {
            return weaponPistol;
        } else
        {          
            return weaponRifle;
        }
    }

    /// <summary>
    /// Ignored while reloading and for characters this client does not own.
    /// </summary>
    public void ChangeWeaponRequest()
    {
        if (!animatorEvent.isReloading && photonPlayerController._IsMine())
        {
            photonPlayerController.ChangeWeaponAction();
        }
    }

    public void ChangeWeapon() {
        if (photonPlayerController._IsMine())
        {
            // The label is read before the switch, so an inactive rifle means the rifle is coming
            // next.
            FindObjectOfType<ManagerUIGamePlay>().ChangeWeapon(weaponRifle.gameObject.activeSelf == false ? "Rifle" : "Pistol");
        }
        animator.SetTrigger("ChangeWeapon");
    }

    public void ReloadWeaponRequest()
    {
        // Only when reserve ammo remains and the magazine is below full, e.g. 30 of 30 is refused.
        if(CurrentWeapon().bulletTotal > 0 && CurrentWeapon().bulletAmount < CurrentWeapon().bulletPerRound)
        {
            photonPlayerController.ReloadWeaponAction();
        }
    }

    public void ReloadWeapons() {
        animator.SetTrigger("Reload");

    }

    // Update is called once per frame
    void Update()
    {
        if (animatorEvent.reload)
        {
            UpdateBullet();
        }
    }

    void LateUpdate()
    {
    }
    public void FireAnim() {
        animator.SetTrigger("Shooting");
    }

    /// <summary>
    /// Refills whichever weapon is active and clears the flag, so each reload event refills once.
    /// </summary>
    public void UpdateBullet() {
        if (weaponRifle.gameObject.activeSelf) {
            weaponRifle.UpdateBulletCount();
            weaponRifle.ReloadBullet(weaponRifle.bulletToReload);
        }
        if (weaponPistol.gameObject.activeSelf)
        {
            weaponPistol.UpdateBulletCount();
            weaponPistol.ReloadBullet(weaponPistol.bulletToReload);
        }
        animatorEvent.reload = false;
    }
}
