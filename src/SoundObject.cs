/*
 * Plays a clip at the saved "Effect" volume (default 1), with pitch optionally randomized between
 * 0.8 and 1.25, then destroys its object 0.5 seconds after the clip's length.
 */
using UnityEngine;

public class SoundObject : MonoBehaviour
{
    public AudioSource _AudioPlayer;

    public void PlayAudio(AudioClip _Clip, bool _ChangePitch)
    {   
        _AudioPlayer.volume = PlayerPrefs.GetFloat("Effect",1);
        _AudioPlayer.pitch = _ChangePitch ? Random.Range(0.8f, 1.25f) : 1.0f;
        _AudioPlayer.clip = _Clip;
        _AudioPlayer.Play();
        Destroy(gameObject, _Clip.length + 0.5f);
    }
}
