/*
 * Drives the weapon customization screen across three categories (hand, semi and heavy), tracked
 * by _CurrentWeaponindex. Stepping the category shows its selection view, its title, and the stats
 * of the weapon code stored in MatchSettings. Picking a weapon marks its check image, writes the
 * code to MatchSettings and redraws the stat bars. UpdateStats ends in ActivatePreview, so the
 * visible preview follows the category rather than the code, and the skin and upgrade actions
 * target that category's preview objects.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WeaponCustomizationMenu : MonoBehaviour
{
    /// <summary>
    /// Starts at 1, the semi category.
    /// </summary>
    int _CurrentWeaponindex = 1;

    public GameObject[] _PreviewWeapons;
    public GameObject[] _PreviewWeapons2;

    public GameObject[] _WeaponView;
    public GameObject[] _WeaponSelectionView;

    public TextMeshProUGUI _Title;
    public TextMeshProUGUI _TitleBack;

    public RectTransform[] _WeaponStats;

    public PlayerStats[] _PlayerStats;

    public Image[] _HandWeaponCheck;
    public Image[] _SemiWeaponCheck;
    public Image[] _HeavyWeaponCheck;

    public Transform _Gems;
    public GameObject[] _CurrentGems;

    private int intCurrentGem = 0;

    private int GemCurrent1 = 0;
    private int GemCurrent2;
    private int GemCurrent3;
    private int GemCurrent4;
    private int GemCurrent5;
    private void OnEnable()
    {
    }

    public void UpgradeWeapon()
    {
        _PreviewWeapons[_CurrentWeaponindex].transform.GetChild(0).GetComponent<Animation>().Play();
        _PreviewWeapons2[_CurrentWeaponindex].transform.GetChild(0).GetComponent<Animation>().Play();
        UpgradeWeaponManager.Instance.UpgradeWeapon();
    }

    public void SetSkin(int Index)
    {
        _PreviewWeapons[_CurrentWeaponindex].GetComponent<WeaponSkinControl>().SetSkins(Index);
        _PreviewWeapons2[_CurrentWeaponindex].GetComponent<WeaponSkinControl>().SetSkins(Index);
    }

    void SetWeaponView(int Index)
    {
        for (int i = 0; i < _WeaponSelectionView.Length; i++)
        {
            _WeaponSelectionView[i].SetActive(i == Index);
        }

        if (Index == 0)
        {
            UpdateStats(FindObjectOfType<MatchSettings>()._HandWeaponCode);
            _Title.text = "Customize your Hand Weapon";
        }
        else if (Index == 1)
        {
            UpdateStats(FindObjectOfType<MatchSettings>()._SemiWeaponCode);
            _Title.text = "Customize your Semi Weapon";
        }
        else
        {
            UpdateStats(FindObjectOfType<MatchSettings>()._HeavyWeaponCode);
            _Title.text = "Customize your Heavy Weapon";
        }

        _TitleBack.text = _Title.text;
    }

    public void NextWeapon()
    {
        // Wraps forward: 2 goes to 0.
        _CurrentWeaponindex = (_CurrentWeaponindex + 1) % 3;
        SetWeaponView(_CurrentWeaponindex);
    }

    public void PreviousWeapon()
    {
        // Wraps backward: 0 goes to 2.
        _CurrentWeaponindex--;
        if (_CurrentWeaponindex < 0)
        {
            _CurrentWeaponindex = 2;
        }
        SetWeaponView(_CurrentWeaponindex);
    }

    public void SetHandWeapon(int Code)
    {
        // Hand weapon codes index the check images directly.
        for (int i = 0; i < _HandWeaponCheck.Length; i++) { _HandWeaponCheck[i].color = i == Code ? Color.white : Color.clear; }
        FindObjectOfType<MatchSettings>()._HandWeaponCode = Code;
        UpdateStats(Code);
    }

    public void SetSemiWeapon(int Code)
    {
        // Semi codes start at 4, so code 5 marks _SemiWeaponCheck[1]; heavy codes below use an
        // offset of 6 in the same way.
        for (int i = 0; i < _SemiWeaponCheck.Length; i++) { _SemiWeaponCheck[i].color = i == (Code - 4) ? Color.white : Color.clear; }
        FindObjectOfType<MatchSettings>()._SemiWeaponCode = Code;
        UpdateStats(Code);
    }

    public void SetHeavyWeapon(int Code)
    {
        for (int i = 0; i < _HeavyWeaponCheck.Length; i++) { _HeavyWeaponCheck[i].color = i == (Code - 6) ? Color.white : Color.clear; }
        FindObjectOfType<MatchSettings>()._HeavyWeaponCode = Code;
        UpdateStats(Code);
    }


    private int _CurentWeapon;
    void UpdateStats(int Code)
    {
        _CurentWeapon = Code;
        //UPDATE UI
        float[] S = _PlayerStats[Code].GetStats();

        // Each bar is 365 units wide per unit of stat and 36 tall, so a stat of 0.5 gives 182.5.
        // _PlayerStats is indexed by weapon code, and S must have at least as many entries as
        // _WeaponStats.
        for (int i = 0; i < _WeaponStats.Length; i++) { _WeaponStats[i].sizeDelta = new Vector2(365 * S[i], 36); }
              
        ActivatePreview();
    }

    void ActivatePreview()
    {
        // Expects three previews in each array, one per category.
        for (int i = 0; i < 3; i++)
        {
            _PreviewWeapons[i].SetActive(i == _CurrentWeaponindex);
            _PreviewWeapons2[i].SetActive(i == _CurrentWeaponindex);
        }
    }

    public void SetGems(int code)
    {
        Debug.Log(intCurrentGem);
        // The slot counter advances before it is used, cycling 1, 2, 3, 0, so the first gem goes
        // into slot 1.
        intCurrentGem++;

        if (intCurrentGem > 3)
        {
            intCurrentGem = 0;
        }   

        if (intCurrentGem == 0)
        {
            GemCurrent1 = 0;
            _CurrentGems[0].transform.GetChild(0).GetComponent<Image>().sprite = _Gems.GetChild(code).GetChild(0).GetComponent<Image>().sprite;
            _CurrentGems[0].transform.GetChild(0).gameObject.SetActive(true);
        }
        if (intCurrentGem == 1)
        {
            GemCurrent2 = 1;
            _CurrentGems[1].transform.GetChild(0).GetComponent<Image>().sprite = _Gems.GetChild(code).GetChild(0).GetComponent<Image>().sprite;
            _CurrentGems[1].transform.GetChild(0).gameObject.SetActive(true);
        }
        if (intCurrentGem == 2)
        {
            GemCurrent3 = 2;
            _CurrentGems[2].transform.GetChild(0).GetComponent<Image>().sprite = _Gems.GetChild(code).GetChild(0).GetComponent<Image>().sprite;
            _CurrentGems[2].transform.GetChild(0).gameObject.SetActive(true);
        }
        if (intCurrentGem == 3)
        {
            GemCurrent4 = 3;
            _CurrentGems[3].transform.GetChild(0).GetComponent<Image>().sprite = _Gems.GetChild(code).GetChild(0).GetComponent<Image>().sprite;
            _CurrentGems[3].transform.GetChild(0).gameObject.SetActive(true);
        }

        // The manager is called here and again inside UpgradeWeapon, which also plays the
        // animations of both previews.
        UpgradeWeaponManager.Instance.UpgradeWeapon();

        UpgradeWeapon();
    }
}
