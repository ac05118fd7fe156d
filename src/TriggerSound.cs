/*
 * Plays soundFX once on this object's AudioSource whenever a collider tagged Player enters its
 * trigger.
 */
using UnityEngine;

public class TriggerSound : MonoBehaviour
{
    public AudioClip soundFX;

    private void OnTriggerEnter(Collider co)
    {
        if (co.tag == "Player")
        {
            GetComponent<AudioSource>().PlayOneShot(soundFX);
        }
    }
}
