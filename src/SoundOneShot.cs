/*
 * On Start, spawns audioPrefab at this position and plays _Clip through its SoundObject with a
 * randomized pitch.
 */
using UnityEngine;

public class SoundOneShot : MonoBehaviour
{
    public AudioClip _Clip;
    public GameObject audioPrefab;

    public void Start()
    {
        GameObject _Sound = Instantiate(audioPrefab, transform.position, Quaternion.identity);
        _Sound.GetComponent<SoundObject>().PlayAudio(_Clip, true);
    }
}
