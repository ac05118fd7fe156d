/*
 * Plays a weapon upgrade effect: a charging sound and an optional VFX, then a buff sound after
 * delay seconds. levelingUp blocks a new upgrade while one is running. Instance points at
 * whichever copy ran Start last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.VFX;

public class UpgradeWeaponManager : MonoBehaviour
{
    public VisualEffect levelUp;

    public AudioSource audioSource;

    public AudioClip chargingSFX;
    public AudioClip buffSFX;

    private bool levelingUp;
    public float delay = 0.5f;

    public static UpgradeWeaponManager Instance { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        // Set in Start, so Instance is still null for code that runs earlier, such as other Awake
        // methods.
        Instance = this;        
    }
    
    public void UpgradeWeapon()
    {
        if (!levelingUp)
        {
            audioSource.PlayOneShot(chargingSFX);
            if (levelUp != null)
            {
                levelUp.Play();
            }
            levelingUp = true;
            // After the wait, the coroutine toggles the levelingUp field back to false, which lets
            // UpgradeWeapon run again.
            StartCoroutine(ResetBool(levelingUp, delay));
        }
    }

    private IEnumerator ResetBool(bool boolToReset, float delay = 0.1f)
    {
        yield return new WaitForSeconds(delay);
        audioSource.PlayOneShot(buffSFX);
        levelingUp = !levelingUp;
    }
}
