/*
 * Drives a URP vignette and bloom from a shared post-processing Volume. SetState turns a reddish
 * pulsing vignette on or off, and BrokeShield plays a faster one-shot yellow flash. FixedUpdate
 * eases the vignette intensity toward a target value on each physics step. Start must fetch the
 * Vignette and Bloom overrides before any other method runs. UpdateBloom reads the "Bloom"
 * PlayerPrefs key and can be called again after that key changes.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.VFX;

public class CameraEffectsManager : MonoBehaviour
{
    public Volume _Volume;
    Vignette _Vignette;
    Bloom _Bloom;
    public AudioClip _BrokenShieldSound;
    
    bool _ShowShieldEffect;

    public float _LerpSpeed;
    float _VignetteValue;

    int _Index;

    // Start is called before the first frame update
    void Start()
    {
        Vignette _VignetteData;

        // If the profile has no Vignette or Bloom override, the field stays null and every later
        // access to it throws.
        if (_Volume.profile.TryGet(out _VignetteData))
        {
            _Vignette = _VignetteData;
        }

        Bloom _BloomData;

        if (_Volume.profile.TryGet(out _BloomData))
        {
            _Bloom = _BloomData;
        }
        UpdateBloom();
    }

    public void UpdateBloom()
    {        
        // A stored 0 enables bloom, and 0 is also the default when the key is absent. Any other
        // value disables bloom.
        _Bloom.active = PlayerPrefs.GetInt("Bloom", 0) == 0;
    }

    public void SetState(bool _State)
    {
        // Clearing the flag means a call here cuts short a running shield flash. A target of 0.6
        // starts the pulse, and 0 lets the vignette fade out.
        _ShowShieldEffect = false;
        _Vignette.color.value = new Color(255/255f, 64/255f, 64/255f);
        _VignetteValue = _State ? 0.6f : 0;
    }

    public void BrokeShield()
    {
        _Vignette.color.value = new Color(229 / 255f, 255 / 255f, 0 / 255f);
        _VignetteValue = 0.6f;
        _ShowShieldEffect = true;
    }

    private void FixedUpdate()
    {
        if (_ShowShieldEffect)
        {
            // The flash moves three times faster than the pulse. With _LerpSpeed 0.01 it climbs
            // from 0 to 0.6 in 20 steps, then falls back.
            _Vignette.intensity.value = Mathf.MoveTowards(_Vignette.intensity.value, _VignetteValue, _LerpSpeed * 3);
            
            // MoveTowards lands exactly on 0.6, so the 0.59 test fires at the peak and flips the
            // target to 0. The flash ends once intensity drops below 0.05.
            if (_Vignette.intensity.value > 0.59f)
            {
                _VignetteValue = 0;
            }
            else if (_Vignette.intensity.value < 0.05f && _VignetteValue == 0)
            {
                _ShowShieldEffect = false;
                return;
            }
        }
        else
        {
            _Vignette.intensity.value = Mathf.MoveTowards(_Vignette.intensity.value, _VignetteValue, _LerpSpeed);

            // The pulse target flips to 0.4 at the top and back to 0.6 near the bottom, so
            // intensity bounces between them. A target of 0 skips both branches, so the vignette
            // simply fades.
            if (_Vignette.intensity.value > 0.59f && _VignetteValue != 0)
            {
                _VignetteValue = 0.4f;
            }
            else if(_Vignette.intensity.value < 0.41f && _VignetteValue != 0)
            {
                _VignetteValue = 0.6f;
            }
        }

    }
}
