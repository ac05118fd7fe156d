/*
 * Drives the pet selection screen. It builds one button per PlayerDataPet under fatherPets,
 * rebuilds the skin buttons under fatherSkins for the chosen pet and replaces the preview model in
 * every _PetInstanceUI slot. The button prefabs are read by fixed child slots: 1 holds the image,
 * 2 holds two labels and 3 is the selected marker. The buttons report their sibling index, so
 * button order equals array order. LoadDataPet restores a stored pet and applies its skin one
 * second later through LoadSkin.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PetMenu : MonoBehaviour
{
    [Header("Reference UI")]
    public Transform fatherPets;
    public GameObject prefabPet;

    public Transform fatherSkins;
    public GameObject prefabSkin;

    public PlayerDataPet[] _PlayerDataPet;
    public Transform[] _PetInstanceUI;
    [Header("Current Data Pet")]
    public string _CurrentPet;
    public int _CurrentSkin;

    void Start()
    {
        InstancePets();
        // The saved skin is read before SetPet runs, because SetPet resets the pet skin in
        // MatchSettings to 0.
        int savedSkin = FindObjectOfType<MatchSettings>().GetPlayerPetSkin();
        SetPet(FindObjectOfType<MatchSettings>().GetPetIndex(FindObjectOfType<MatchSettings>().GetPlayerPet()));
        SetSkin(savedSkin);
    }

    public void InstancePets(){
        for (int i = 0; i < _PlayerDataPet.Length; i++)
        {  
                GameObject pet = Instantiate(prefabPet , fatherPets);
                // Pets the player lacks are still created but hidden, so each button keeps a
                // sibling index equal to its _PlayerDataPet index.
                pet.SetActive(FindAnyObjectByType<ServerManager>().playerHasPet(_PlayerDataPet[i].NamePet));
                pet.transform.GetChild(1).GetComponent<Image>().sprite = _PlayerDataPet[i].ImgPet;
                pet.transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = _PlayerDataPet[i].NamePet;
                pet.transform.GetChild(2).GetChild(1).GetComponent<TextMeshProUGUI>().text = _PlayerDataPet[i].NamePet;

                pet.GetComponent<ButtonSelectPet>()._petMenu = GetComponent<PetMenu>()   ;   
        }

        // The initial skin list comes from the first pet, so _PlayerDataPet must not be empty.
        for (int i = 0; i < _PlayerDataPet[0].Skins.Length; i++)
        {           
            GameObject skin = Instantiate(prefabSkin , fatherSkins);
            skin.transform.GetChild(1).GetComponent<Image>().sprite = _PlayerDataPet[0].Skins[i];
            // The label is the pet name followed by the 1-based skin number; for example, skin
            // index 0 shows the name plus "1".
            skin.transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = _PlayerDataPet[0].NamePet + (i+1).ToString();
            skin.transform.GetChild(2).GetChild(1).GetComponent<TextMeshProUGUI>().text = _PlayerDataPet[0].NamePet + (i+1).ToString();

            skin.GetComponent<ButtonPetSkin>()._petMenu = GetComponent<PetMenu>(); 
        }       
        
    }

    /// <summary>
    /// Code is a _PlayerDataPet index; -1 deselects every pet button, empties the preview slots and
    /// saves nothing.
    /// </summary>
    public void SetPet(int Code)
    {
        for (int i = 0; i < fatherPets.childCount; i++)
        {
            if (i == Code)
            {                
                fatherPets.GetChild(i).GetChild(3).gameObject.SetActive(true);
                foreach (Transform child in fatherSkins)
                {
                    Destroy(child.gameObject);
                }
                // Destroy only takes effect at frame end, so detaching now drops the old buttons
                // from childCount and lets the new skin buttons start at sibling index 0.
                fatherSkins.DetachChildren();
                      for (int j = 0; j < _PlayerDataPet[Code].Skins.Length; j++)
                {            
                    
                    GameObject skin = Instantiate(prefabSkin , fatherSkins);
                    skin.transform.GetChild(1).GetComponent<Image>().sprite = _PlayerDataPet[Code].Skins[j];
                    skin.transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = _PlayerDataPet[Code].NamePet+ (j+1).ToString();
                    skin.transform.GetChild(2).GetChild(1).GetComponent<TextMeshProUGUI>().text = _PlayerDataPet[Code].NamePet+ (j+1).ToString();

                    skin.GetComponent<ButtonPetSkin>()._petMenu = GetComponent<PetMenu>();
                }
            }
            else
            {
                fatherPets.GetChild(i).GetChild(3).gameObject.SetActive(false);
            }
                
        }

        for (int i = 0; i < _PetInstanceUI.Length; i++)
        {
            foreach (Transform child in _PetInstanceUI[i])
            {
                Destroy(child.gameObject);
            }
            _PetInstanceUI[i].DetachChildren();
            if (Code != -1)
            {   
    
                // Each slot gets a fresh instance of the pet's prefab; only the instance in slot 1
                // is told to rotate.
                Instantiate(_PlayerDataPet[Code].prefabPet, _PetInstanceUI[i]);
                if(i == 1){
                    _PetInstanceUI[i].GetChild(0).GetComponent<PetSkinControl>().StartRotate();
                }
                // These calls sit inside the slot loop, so the pet name is set and its skin reset
                // to 0 once per slot.
                FindObjectOfType<MatchSettings>().SetPlayerPet(_PlayerDataPet[Code].NamePet);
                FindObjectOfType<MatchSettings>().SetPlayerPetSkin(0);
            }
        }
        if (Code != -1)
        {
            // Only an actual pet choice is written to DataUser and saved.
            DataUser dataUser = FindObjectOfType<DataUser>();
            dataUser.SetPlayerPet(_PlayerDataPet[Code].NamePet);
            dataUser.SaveData();
        }
    }

    /// <summary>
    /// Code is an index among the current skin buttons; a value outside that range turns every
    /// marker off but is still passed to the previews and to MatchSettings.
    /// </summary>
    public void SetSkin(int Code)
    {

        for (int i = 0; i < fatherSkins.childCount; i++)
        {
            if (i == Code)
            { 
                fatherSkins.GetChild(Code).GetChild(3).gameObject.SetActive(true);
            }
            else
            {
                fatherSkins.GetChild(i).GetChild(3).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < _PetInstanceUI.Length; i++)
        {
            // Slots left empty by SetPet(-1) are skipped.
            if(_PetInstanceUI[i].childCount > 0)
            _PetInstanceUI[i].GetChild(0).GetComponent<PetSkinControl>().SetSkins(Code);
        }
        FindObjectOfType<MatchSettings>().SetPlayerPetSkin(Code);
    }

    /// <summary>
    /// Looks up the pet by name; the last match wins, and an unknown name falls back to index 0.
    /// Unlike SetPet, it writes nothing to DataUser.
    /// </summary>
    public void LoadDataPet(string pet, int skinCode)
    {
        int _CurrentIndex = 0;
        for (int i = 0; i < _PlayerDataPet.Length; i++)
        {
            if (_PlayerDataPet[i].NamePet == pet)
            {
                _CurrentPet = _PlayerDataPet[i].NamePet;
                _CurrentIndex = i;

            }
        }
        _CurrentSkin = skinCode;
        FindObjectOfType<MatchSettings>().SetPlayerPet(_PlayerDataPet[_CurrentIndex].NamePet);

        for (int i = 0; i < fatherPets.childCount; i++)
        {
            if (i == _CurrentIndex)
            {                
                fatherPets.GetChild(i).GetChild(3).gameObject.SetActive(true);
                foreach (Transform child in fatherSkins)
                {
                    Destroy(child.gameObject);
                }
                      for (int j = 0; j < _PlayerDataPet[_CurrentIndex].Skins.Length; j++)
                {            
                    
                    GameObject skin = Instantiate(prefabSkin , fatherSkins);
                    skin.transform.GetChild(1).GetComponent<Image>().sprite = _PlayerDataPet[_CurrentIndex].Skins[j];
                    skin.transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = _PlayerDataPet[_CurrentIndex].NamePet+ (j+1).ToString();
                    skin.transform.GetChild(2).GetChild(1).GetComponent<TextMeshProUGUI>().text = _PlayerDataPet[_CurrentIndex].NamePet+ (j+1).ToString();

                    skin.GetComponent<ButtonPetSkin>()._petMenu = GetComponent<PetMenu>();
                }
            }
            else
            {
                fatherPets.GetChild(i).GetChild(3).gameObject.SetActive(false);
            }
                
        }

        for (int i = 0; i < _PetInstanceUI.Length; i++)
        {
            foreach (Transform child in _PetInstanceUI[i])
            {
                Destroy(child.gameObject);
            }
            _PetInstanceUI[i].DetachChildren();

        Instantiate(_PlayerDataPet[_CurrentIndex].prefabPet, _PetInstanceUI[i]);
        }
        // Slot 1 is addressed directly, so at least two preview slots are required.
        _PetInstanceUI[1].GetChild(0).GetComponent<PetSkinControl>().StartRotate();

        // Invoke calls LoadSkin by name one second later, after the destroyed skin buttons are
        // gone; renaming LoadSkin breaks this call without a compile error.
        Invoke("LoadSkin", 1);
    }

    /// <summary>
    /// Marks the skin button at _CurrentSkin and applies that skin to every preview, which must
    /// already hold an instance. The skin is not stored in MatchSettings.
    /// </summary>
    public void LoadSkin(){
        for (int i = 0; i < fatherSkins.childCount; i++)
        {
            if (i == _CurrentSkin)
            { 
                fatherSkins.GetChild(_CurrentSkin).GetChild(3).gameObject.SetActive(true);
            }
            else
            {
                fatherSkins.GetChild(i).GetChild(3).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < _PetInstanceUI.Length; i++)
        {
            _PetInstanceUI[i].GetChild(0).GetComponent<PetSkinControl>().SetSkins(_CurrentSkin);
        }        
        } 
}
