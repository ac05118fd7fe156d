/*
 * Drives the weapon selection screen. It builds one button per PlayerDataWeapon under
 * _FatherWeapon and rebuilds the skin buttons under _FatherSkins for the chosen weapon. It
 * switches preview models in each _WeaponInstanceUI slot by weapon index. Since buttons report
 * their sibling index, button order must match both _PlayerDataWeapon and the preview children.
 * SetWeapon and SetSkin save through DataUser, while LoadDataWeapon restores a weapon without
 * saving and applies its skin a second later via LoadSkin. Weapon buttons use child 2 as the
 * selected marker, and skin buttons use child 0.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WeaponMenu : MonoBehaviour
{
    public GameObject _PrefabButtonWeapon;
    public GameObject _PrefabButtonSkin;
    public Transform _FatherWeapon;
    public Transform _FatherSkins;
    public PlayerDataWeapon[] _PlayerDataWeapon;
    public Transform[] _WeaponInstanceUI;

    public DataUser _DataUser;

    public int WeaponSelect;

    public string CurrentWeapon;
    public int currentWeaponSkin;

    void Awake()
    {
       // Needs an object tagged "LocalData" that carries a DataUser; the buttons are built here in
       // Awake, ahead of Start.
       _DataUser = GameObject.FindGameObjectWithTag("LocalData").GetComponent<DataUser>();
        InstanceCharacter();
    }

    void Start(){ 
 
    }

    public void InstanceCharacter()
    {
        for (int i = 0; i < _PlayerDataWeapon.Length; i++)
        {
            GameObject weapon = Instantiate(_PrefabButtonWeapon , _FatherWeapon);
            weapon.transform.GetChild(0).GetComponent<Image>().sprite = _PlayerDataWeapon[i].ImgWeapon;
            weapon.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = _PlayerDataWeapon[i].NameWeapon;
            weapon.transform.GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>().text = _PlayerDataWeapon[i].NameWeapon;
            weapon.GetComponent<ButtonSelectWeapon>()._WeaponMenu = GetComponent<WeaponMenu>();       
        }

        // The first weapon's skins fill the skin list until a weapon is chosen, so
        // _PlayerDataWeapon must not be empty.
        for (int i = 0; i < _PlayerDataWeapon[0].Skins.Length; i++)
        {           
            GameObject skin = Instantiate(_PrefabButtonSkin , _FatherSkins);
            skin.transform.GetChild(1).GetComponent<Image>().sprite = _PlayerDataWeapon[0].Skins[i];
            skin.transform.GetComponent<ButtonWeaponSkin>()._WeaponMenu = GetComponent<WeaponMenu>();
        }       
        
    }

    /// <summary>
    /// Code is a _PlayerDataWeapon index and also the child index of that weapon's model in each
    /// preview slot.
    /// </summary>
    public void SetWeapon(int Code)
    {
        for (int i = 0; i < _FatherWeapon.childCount; i++)
        {
            if (i == Code)
            {                
                _FatherWeapon.GetChild(Code).GetChild(2).gameObject.SetActive(true);
                // The old skin buttons are destroyed at frame end without being detached, so
                // childCount still counts them until then.
                foreach (Transform child in _FatherSkins)
                {
                    Destroy(child.gameObject);
                }
                for (int j = 0; j < _PlayerDataWeapon[Code].Skins.Length; j++)
                {            
                    GameObject skin = Instantiate(_PrefabButtonSkin , _FatherSkins);
                    skin.transform.GetChild(1).GetComponent<Image>().sprite = _PlayerDataWeapon[Code].Skins[j];
                    skin.transform.GetComponent<ButtonWeaponSkin>()._WeaponMenu = GetComponent<WeaponMenu>();
                }

               
            }
            else
            {
                _FatherWeapon.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
                
        }

        for (int i = 0; i < _WeaponInstanceUI.Length; i++)
        {
            // Hides every model in every slot before the chosen one is shown.
            foreach (Transform child in _WeaponInstanceUI[i])
            {
                child.gameObject.SetActive(false);
            }
           
            
        }

        // Child 3 of slots 0 and 1 is re-enabled after the reset; this needs at least two slots,
        // each with at least four children.
        _WeaponInstanceUI[0].GetChild(3).gameObject.SetActive(true);
        _WeaponInstanceUI[1].GetChild(3).gameObject.SetActive(true);
        for (int i = 0; i < _WeaponInstanceUI.Length; i++)
        {
            _WeaponInstanceUI[i].GetChild(Code).gameObject.SetActive(true);    
        }

        WeaponSelect = Code;

        // CurrentWeapon holds the asset's name, which SetSkin compares to choose a PlayerPrefs
        // key.
        CurrentWeapon = _PlayerDataWeapon[Code].NameWeapon;
        _DataUser.services.data.DataCurrent.CurrentWeapon = CurrentWeapon;
        
        // Picking a weapon resets the stored skin to 0.
        currentWeaponSkin = 0;
        _DataUser.services.data.DataCurrent.CurrentWeaponSkin = currentWeaponSkin;

        _DataUser.SaveData();
     
    }

    /// <summary>
    /// Code is a skin-button index; it is applied to the WeaponSelect model in each slot through
    /// WeaponSkinControl.
    /// </summary>
    public void SetSkin(int Code)
    {
        for (int i = 0; i < _FatherSkins.childCount; i++)
        {
            if (i == Code)
            { 
                _FatherSkins.GetChild(Code).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                _FatherSkins.GetChild(i).GetChild(0).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < _WeaponInstanceUI.Length; i++)
        {
            _WeaponInstanceUI[i].GetChild(WeaponSelect).GetComponent<WeaponSkinControl>().SetSkins(Code);
        }


        // Only "Gun" and "SubFusil" also keep the skin in PlayerPrefs, under "SkinGun" and
        // "SkinSubFusil"; other weapons are stored through DataUser alone.
        if (CurrentWeapon == "Gun")
        {
            Debug.Log("Gun");
            PlayerPrefs.SetInt("SkinGun", Code);
        }
        else if(CurrentWeapon == "SubFusil")
        {
            Debug.Log("SubFusil");
            PlayerPrefs.SetInt("SkinSubFusil", Code);
        }

        _DataUser.services.data.DataCurrent.CurrentWeaponSkin = Code;

        _DataUser.SaveData();

    }

    /// <summary>
    /// Restores a saved weapon by name without saving; the last matching name wins, and an unknown
    /// name falls back to index 0.
    /// </summary>
    public void LoadDataWeapon(string weapon, int skin)
    {

        int _CurrentIndex = 0;
        for (int i = 0; i < _PlayerDataWeapon.Length; i++)
        {
            if (weapon == _PlayerDataWeapon[i].NameWeapon)
            { 
                _CurrentIndex = i;
            }
        }

        for (int i = 0; i < _FatherWeapon.childCount; i++)
        {
            if (i == _CurrentIndex)
            {                
                _FatherWeapon.GetChild(_CurrentIndex).GetChild(2).gameObject.SetActive(true);
                foreach (Transform child in _FatherSkins)
                {
                    Destroy(child.gameObject);
                }
                for (int j = 0; j < _PlayerDataWeapon[_CurrentIndex].Skins.Length; j++)
                {            
                    GameObject skinButton = Instantiate(_PrefabButtonSkin , _FatherSkins);
                    skinButton.transform.GetChild(1).GetComponent<Image>().sprite = _PlayerDataWeapon[_CurrentIndex].Skins[j];
                    skinButton.transform.GetComponent<ButtonWeaponSkin>()._WeaponMenu = GetComponent<WeaponMenu>();
                }

               
            }
            else
            {
                _FatherWeapon.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
                
        }

        for (int i = 0; i < _WeaponInstanceUI.Length; i++)
        {
            foreach (Transform child in _WeaponInstanceUI[i])
            {
                child.gameObject.SetActive(false);
            }
           
            
        }

        _WeaponInstanceUI[0].GetChild(3).gameObject.SetActive(true);
        _WeaponInstanceUI[1].GetChild(3).gameObject.SetActive(true);
        for (int i = 0; i < _WeaponInstanceUI.Length; i++)
        {
            _WeaponInstanceUI[i].GetChild(_CurrentIndex).gameObject.SetActive(true);    
        }


        WeaponSelect = _CurrentIndex;
        currentWeaponSkin = skin;

        // Invoke calls LoadSkin by name after one second, by which time the destroyed skin buttons
        // are gone; renaming LoadSkin breaks this without a compile error.
        Invoke("LoadSkin", 1);
        
    }

    /// <summary>
    /// Marks the skin button at currentWeaponSkin and applies that skin to the WeaponSelect model
    /// in each slot, writing nothing to DataUser or PlayerPrefs.
    /// </summary>
    private void LoadSkin(){
        for (int i = 0; i < _FatherSkins.childCount; i++)
        {
            if (i == currentWeaponSkin)
            { 
                _FatherSkins.GetChild(currentWeaponSkin).GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                _FatherSkins.GetChild(i).GetChild(0).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < _WeaponInstanceUI.Length; i++)
        {
            _WeaponInstanceUI[i].GetChild(WeaponSelect).GetComponent<WeaponSkinControl>().SetSkins(currentWeaponSkin);
        }
        
        
    
    }
}
