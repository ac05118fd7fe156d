/*
 * Backs the options screen. Setting indexes are loaded from PlayerPrefs with defaults, shown as
 * text or slider values, and stepped forward or back by the Change and Invert methods. Each step
 * wraps through LimitVariable, is passed to LocalSettings, and then the labels are refreshed.
 * Awake finds LocalSettings before Start loads and displays values, and SetVariable must run
 * before CheckControl and CheckQualitySettings because both read the fields it fills.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class OptionsUIManager : MonoBehaviour
{
    LocalSettings _LocalSettings;

    private int _QualitySettingsIndex;
    public TextMeshProUGUI _QualityText;
    private int AntialiasingIndex;
    public TextMeshProUGUI _AntialiasingText;
    private int AnisotropicIndex;
    public TextMeshProUGUI _AnisotropicText;
    private int BloomIndex;
    public TextMeshProUGUI _BloomText;

    public Slider _MusicSlider;
    public Slider _EffectSlider;

    private float SensibilityX;
    private float SensibilityY;
    public Slider _SensibilitySliderX;
    public Slider _SensibilitySliderY;
    private int InvertVerticalIndex;
    public TextMeshProUGUI _InvertVerticalText;
    private int InvertHorizontalIndex;
    public TextMeshProUGUI _InvertHorizontalText;
    private void Awake()
    {
        _LocalSettings = FindObjectOfType<LocalSettings>();
    }

    private void Start()
    {
        SetVariable();
        CheckControl();
        CheckQualitySettings();
    }

    public void QuitGame()
    {
        Debug.Log("salio del game");
        Application.Quit();
    }

    /// <summary>
    /// Defaults when a key is absent: quality 5, anti-aliasing 0, anisotropic 2, bloom 0, both
    /// sensitivities 0.5 and both inversions 0. The sensitivity and inversion defaults are also
    /// written to PlayerPrefs.
    /// </summary>
    void SetVariable()
    {
        _QualitySettingsIndex = PlayerPrefs.GetInt("Quality", 5);
        AntialiasingIndex = PlayerPrefs.GetInt("AntiAliasing", 0);
        AnisotropicIndex = PlayerPrefs.GetInt("Anisotropic", 2);
        BloomIndex = PlayerPrefs.GetInt("Bloom", 0);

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
            PlayerPrefs.SetFloat("InvertVertical", 0);
        }

        if (!PlayerPrefs.HasKey("InvertHorizontal"))
        {
            PlayerPrefs.SetFloat("InvertHorizontal", 0);
        }

        SensibilityX = PlayerPrefs.GetFloat("SensibilityX");
        SensibilityY = PlayerPrefs.GetFloat("SensibilityY");
        InvertVerticalIndex = PlayerPrefs.GetInt("InvertVertical");
        InvertHorizontalIndex = PlayerPrefs.GetInt("InvertHorizontal");
    }

    /// <summary>
    /// Wraps a value stepped by one into 0..Limit-1: with Limit 6, -1 becomes 5 and 6 becomes 0.
    /// Any other value, including one further out of range, passes through unchanged.
    /// </summary>
    int LimitVariable(int Value, int Limit)
    {
        if (Value == -1)
        {
            Value = Limit - 1;
        }
        else if (Value == Limit)
        {
            Value = 0;
        }

        return Value;
    }

    void CheckQualitySettings()
    {
        // Indexes Unity's quality level names directly, so the stored index must lie within that
        // list.
        _QualityText.text = QualitySettings.names[_QualitySettingsIndex];
        _AntialiasingText.text = "X" + AntialiasingIndex.ToString();
        // Index 2 shows FORCE ENABLE; any other index shows the current
        // QualitySettings.anisotropicFiltering rather than the index itself.
        _AnisotropicText.text = AnisotropicIndex != 2  ? QualitySettings.anisotropicFiltering.ToString() : "FORCE ENABLE";
        // Bloom index 0 means enabled and 1 means disabled.
        _BloomText.text = BloomIndex == 0 ? "Enable" : "Disable";
    }

    public void ChangeQualitySettings(bool isNext)
    {
        // Six quality levels: stepping next from 5 wraps to 0, and stepping back from 0 wraps to
        // 5.
        _QualitySettingsIndex = LimitVariable(_QualitySettingsIndex + (isNext ? 1 : -1), 6);
        _LocalSettings.SetQualitySettingsParameter(_QualitySettingsIndex);
        CheckQualitySettings();
    }

    public void ChangeAntialiasing(bool isNext)
    {
        // Four anti-aliasing steps, labelled X0 to X3.
        AntialiasingIndex = LimitVariable(AntialiasingIndex + (isNext ? 1 : -1), 4);
        _LocalSettings.SetAntialiasingParameter(AntialiasingIndex);
        CheckQualitySettings();
    }

    public void ChangeAnisotropic(bool isNext)
    {
        AnisotropicIndex = LimitVariable(AnisotropicIndex + (isNext ? 1 : -1), 3);
        _LocalSettings.SetAnisotropicParameter(AnisotropicIndex);
        CheckQualitySettings();
    }

    public void ChangeBloom(bool isNext)
    {
        BloomIndex = LimitVariable(BloomIndex + (isNext ? 1 : -1), 2);
        _LocalSettings.SetBloomParameter(BloomIndex);
        CheckQualitySettings();
    }

    void CheckControl()
    {
        _SensibilitySliderX.value = SensibilityX;
        _SensibilitySliderY.value = SensibilityY;
        _InvertVerticalText.text = InvertVerticalIndex == 0 ? "Disable" : "Enable";
        _InvertHorizontalText.text = InvertHorizontalIndex == 0 ? "Disable" : "Enable";
    }

    /// <summary>
    /// Called from the slider; the new value goes to LocalSettings and is also kept locally for
    /// CheckControl.
    /// </summary>
    public void ChangeSensibilityX()
    {
        _LocalSettings.UpdateSensibilityX(_SensibilitySliderX.value);
        SensibilityX = _SensibilitySliderX.value;
    }

    public void ChangeSensibilityY()
    {
        _LocalSettings.UpdateSensibilityY(_SensibilitySliderY.value);
        SensibilityY = _SensibilitySliderY.value;
    }

    public void InvertVertical(bool isNext)
    {
        // Two states, so both directions toggle between 0 (Disable) and 1 (Enable).
        InvertVerticalIndex = LimitVariable(InvertVerticalIndex + (isNext ? 1 : -1), 2);
        _LocalSettings.SetInvertVerticalParameter(InvertVerticalIndex);
        CheckControl();
    }

    public void InvertHorizontal(bool isNext)
    {
        InvertHorizontalIndex = LimitVariable(InvertHorizontalIndex + (isNext ? 1 : -1), 2);
        _LocalSettings.SetInvertHorizontalParameter(InvertHorizontalIndex);
        CheckControl();
    }
}
