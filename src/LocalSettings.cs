/*
 * Keeps player settings in PlayerPrefs and applies the graphics ones to Unity's QualitySettings.
 * Awake writes defaults for any missing input and volume keys, then applies the stored quality
 * level, antialiasing, anisotropic filtering and bloom. Each public Set...Parameter method saves
 * its value before applying it, so the change both persists and takes effect immediately.
 */
using UnityEngine;

public class LocalSettings : MonoBehaviour
{
    /// <summary>
    /// Runs in Awake, so the defaults exist before Start runs on objects loaded with this one.
    /// </summary>
    private void Awake()
    {
        SetQuality();
    }

    private void Start()
    {
    }

    private void SetQuality()
    {
        //Check the player preferences

        if (!PlayerPrefs.HasKey("SensibilityX"))
        {
            PlayerPrefs.SetFloat("SensibilityX", 0.5f);
        }

        if (!PlayerPrefs.HasKey("SensibilityY"))
        {
            PlayerPrefs.SetFloat("SensibilityY", 0.5f);
        }

        if (!PlayerPrefs.HasKey("InvertVertical"))
        {
            PlayerPrefs.SetFloat("InvertVertical", 0f);
        }

        if (!PlayerPrefs.HasKey("InvertHorizontal"))
        {
            PlayerPrefs.SetFloat("InvertHorizontal", 0f);
        }

        if (!PlayerPrefs.HasKey("Music"))
        {
            PlayerPrefs.SetFloat("Music", 0.25f);
        }

        if (!PlayerPrefs.HasKey("Effect"))
        {
            PlayerPrefs.SetFloat("Effect", 0.25f);
        }

        // When nothing is saved, these fall back to level index 5, antialiasing 0 and anisotropic
        // value 2; the fallbacks are applied but not written back.
        SetQualitySettings(PlayerPrefs.GetInt("Quality", 5));
        SetAntialiasing(PlayerPrefs.GetInt("AntiAliasing", 0));
        SetAnisotropic(PlayerPrefs.GetInt("Anisotropic", 2));
        SetBloom();
    }

    public void SetQualitySettingsParameter(int Value)
    {
        PlayerPrefs.SetInt("Quality", Value);
        SetQualitySettings(Value);
    }

    private void SetQualitySettings(int Value)
    {
        // Value is used as an index into the project's list of quality levels.
        QualitySettings.SetQualityLevel(Value);
    }

    public void SetAntialiasingParameter(int Value)
    {
        PlayerPrefs.SetInt("AntiAliasing", Value);
        SetAntialiasing(Value);
    }

    private void SetAntialiasing(int Value)
    {
        // Unity accepts 0, 2, 4 or 8 samples here.
        QualitySettings.antiAliasing = Value;
    }

    public void SetAnisotropicParameter(int Value)
    {
        PlayerPrefs.SetInt("Anisotropic", Value);
        SetAnisotropic(Value);
    }

    private void SetAnisotropic(int Value)
    {
        // The int is cast straight to the AnisotropicFiltering enum, so callers must pass that
        // enum's underlying values.
        QualitySettings.anisotropicFiltering = (AnisotropicFiltering)Value;
    }

    public void SetBloomParameter(int Value)
    {
        PlayerPrefs.SetInt("Bloom", Value);
        SetBloom();
    }

    private void SetBloom()
    {
        //We need to check if we are an arena / hub or main menu
        CameraEffectsManager CameraEffectsManager = FindObjectOfType<CameraEffectsManager>();
        // Without a CameraEffectsManager in the scene, the Bloom value is only saved and nothing
        // is applied now.
        if (CameraEffectsManager)
        {
            CameraEffectsManager.UpdateBloom();
        }
    }

    public void SetMusicParameter(float Value)
    {
        PlayerPrefs.SetFloat("Music", Value);
        FindObjectOfType<SoundManager>().UpdateSFX();
    }

    public void SetEffectParameter(float Value)
    {
        PlayerPrefs.SetFloat("Effect", Value);
        FindObjectOfType<SoundManager>().UpdateSFX();
    }

    public void UpdateSensibilityX(float Value)
    {
        // A zero sensitivity is stored as 0.1, so these setters never save zero.
        if (Value == 0)
        {
            Value = 0.1f;
        }
        PlayerPrefs.SetFloat("SensibilityX", Value);
    }

    public void UpdateSensibilityY(float Value)
    {
        if (Value == 0)
        {
            Value = 0.1f;
        }
        PlayerPrefs.SetFloat("SensibilityY", Value);
    }

    public void SetInvertVerticalParameter(int Value)
    {
        PlayerPrefs.SetInt("InvertVertical", Value);
    }

    public void SetInvertHorizontalParameter(int Value)
    {
        PlayerPrefs.SetInt("InvertHorizontal", Value);
    }
}
