/*
 * Plays sound effects, either as a spawned positional sound object or as a one-shot on the shared
 * AudioSource at the stored effects volume.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource _AudioSource;
    public GameObject _SoundPrefab;
    public GameObject _LocalSoundPrefab;
    float _EffectsVolume;
    float _MusicVolume;
    private void Start()
    {
        UpdateSFX();
    }

    public void UpdateSFX()
    {
        // Volumes are read once here. The effects volume defaults to 1 and the music volume to 0,
        // so call UpdateSFX again after the settings change.
        _EffectsVolume = PlayerPrefs.GetFloat("Effect", 1);
        _MusicVolume = PlayerPrefs.GetFloat("Music");
    }

    public void PlaySound(AudioClip _Clip, Vector3 _SoundPosition, bool ChangePitch)
    {
        // Each call spawns a new object, and its SoundObject plays the clip.
        GameObject _SoundClone = Instantiate(_SoundPrefab, _SoundPosition, Quaternion.identity);
        _SoundClone.GetComponent<SoundObject>().PlayAudio(_Clip, ChangePitch);
    }

    public void PlayClipOneShot(AudioClip _Clip)
    {
        _AudioSource.PlayOneShot(_Clip, _EffectsVolume);
    }
}
