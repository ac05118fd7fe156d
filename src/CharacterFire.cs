/*
 * Turns fire and aim input into aiming animator states and weapon firing. Update copies
 * InputReader's Fire and Aim into fields. LateUpdate then pushes them to the camera and player
 * animators and calls StartFiring on each active weapon of weaponSystem on every frame that fire
 * is held.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;

public class CharacterFire : MonoBehaviour
{
    public InputReader inputReader;

    [SerializeField] private Rig aimLayer;
    [SerializeField] private Animator camAnimator;
    [SerializeField] private Animator playerAnimation;
    [SerializeField] private WeaponSystem weaponSystem;

    private bool isAiming = false;
    private bool isAimingFire = false;

    [SerializeField] public float aimDuration = 1.0f; // the time it takes to change between layer


    public void Fire()
    {

        if (inputReader.Fire)
        {
            isAimingFire = true;
        }
        else
        {
            isAimingFire = false;
        }
    }

    public void Aim()
    {
        if (inputReader.Aim)
        {
            isAiming = true;
        }
        else
        {
            isAiming = false;
        }
    }

    private void Start()
    {
        // Replaces any Inspector value of playerAnimation with the Animator on this object.
        playerAnimation = GetComponent<Animator>();
    }

    private void Update()
    {
        Fire();
        Aim();
    }

    private void LateUpdate()
    {
        if (camAnimator != null)
        {
            camAnimator.SetBool("isAiming", isAiming);
        }

        if (playerAnimation != null)
        {
            // The body aims while firing even without the aim input, whereas the camera follows
            // the aim input alone.
            playerAnimation.SetBool("isAiming", isAiming || isAimingFire);
        }

        if (camAnimator != null && playerAnimation != null)
        {
            camAnimator.SetBool("isRunning", playerAnimation.GetBool("Sprint"));
        }
        aimLayer.weight = 1;

        if (isAimingFire)
        {
            if (weaponSystem != null)
            {
                // Rifle and pistol are checked separately, so if both are active both get
                // StartFiring.
                if (weaponSystem.weaponRifle.gameObject.activeSelf)
                {
                    weaponSystem.weaponRifle.StartFiring();
                }

                if (weaponSystem.weaponPistol.gameObject.activeSelf)
                {
                    weaponSystem.weaponPistol.StartFiring();
                }
            }
        }
    }
}
