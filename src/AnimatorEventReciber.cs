/*
 * Holds reload and shooting flags as public fields, each flipped by one of the parameterless
 * public methods, which suit animation events.
 */
using UnityEngine;

public class AnimatorEventReciber : MonoBehaviour
{
    #region Variables

    public bool isReloading;

    public bool reload;

    public bool canShoot;

    #endregion

    /// <summary>
    /// canShoot starts true and isReloading false; reload keeps its default of false.
    /// </summary>
    private void Start() {
        canShoot = true;
        isReloading = false;
    }

    public void ReloadWeapon()
    {
        reload = true;
    }

    public void ReloadingStart()
    {
        isReloading = true;
    }

    public void ReloadingEnds()
    {
        isReloading = false;
    }

    public void CanShot()
    {
        canShoot = true;
    }

    public void CantShot()
    {
        canShoot = false;
    }
}
