/*
 * Builds the character and skin picker from _PlayerDataCharacter and keeps exactly one highlighted
 * entry in each list. Each choice is mirrored into the preview images, a freshly spawned 3D model
 * under each _PlayerInstanceUI anchor, MatchSettings and the saved user data. SetPlayer and
 * SetSkin respond to button clicks, LoadDataCharacter restores a saved name and skin, and Arrow
 * scrolls the character list. Awake must find DataUser before OnEnable calls SetPlayer, because
 * SetPlayer saves through it. All of this depends on the button prefabs' child layout: child 1
 * holds the portrait, and child 3 (characters) or child 2 (skins) holds the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using TMPro;

public class CharacterMenu : MonoBehaviour
{
    public Image[] _PlayerSelector;
    public Image[] _PlayerPreview;
    public Sprite[] _PlayerImages;

    public Transform FatherCharacters;
    public GameObject prefabCharacter;

    public Transform FatherSkins;
    public GameObject prefabSkin;

    //Code 0: Rangi, 1: Biotor
    public PlayerDataCharacter[] _PlayerDataCharacter;
    public Transform[] _PlayerInstanceUI; //0: Victory Menu-, 1: Lobby-

    public DataUser _DataUser;

    public string _CurrentCharacter;
    public int _CurrentSkin;

    private void OnEnable()
    {
        // Unity runs this after Awake, so _DataUser is already set. On the first activation it
        // also runs before Start, so the buttons made in InstanceCharacter do not exist yet.
        SetPlayer(FindObjectOfType<MatchSettings>()._PlayerIndex);
    }
    private void Awake()
    {
       // Requires an object tagged LocalData that carries a DataUser component.
       _DataUser = GameObject.FindGameObjectWithTag("LocalData").GetComponent<DataUser>();
    }


    private void Start()
    {
        InstanceCharacter();
    }


    public void InstanceCharacter()
    {
        for (int i = 0; i < _PlayerDataCharacter.Length; i++)
        {
            // Creates one button per character entry. Child 1 shows the portrait, both text labels
            // under child 2 show the name, and the button gets a reference back to this menu for
            // its click.
            GameObject newCharacter = Instantiate(prefabCharacter, FatherCharacters);
            newCharacter.transform.GetChild(1).GetComponent<Image>().sprite = _PlayerDataCharacter[i].ImgCharacter;
            newCharacter.transform.GetChild(2).GetChild(0).GetComponent<TextMeshProUGUI>().text = _PlayerDataCharacter[i].NameCharacter;
            newCharacter.transform.GetChild(2).GetChild(1).GetComponent<TextMeshProUGUI>().text = _PlayerDataCharacter[i].NameCharacter;
            newCharacter.GetComponent<ButtonSelectCharacter>()._CharacterMenu = GetComponent<CharacterMenu>();
        }
        //Util for both codes
        for (int i = 0; i < _PlayerDataCharacter[0].Skins.Length; i++)
        {
            // Skin buttons take their sprites from the first character entry only. Each button's
            // child 0 carries the click handler that points back here.
            GameObject newSkin = Instantiate(prefabSkin, FatherSkins);
            newSkin.transform.GetChild(1).GetChild(0).GetComponent<Image>().sprite = _PlayerDataCharacter[0].Skins[i];
            newSkin.transform.GetChild(0).GetComponent<ButtonCharacterSkin>()._CharacterMenu = GetComponent<CharacterMenu>();
        }
    }


    public void SetPlayer(int Code)
    {
        // The child index equals the character code because InstanceCharacter adds buttons in
        // array order. Only the matching child's highlight (child 3) is switched on.
        for (int i = 0; i < FatherCharacters.childCount; i++)
        {
            if (i == Code)
            {
                FatherCharacters.GetChild(Code).GetChild(3).gameObject.SetActive(true);

                for (int j = 0; j < _PlayerPreview.Length; j++)
                {
                    _PlayerPreview[j].sprite = FatherCharacters.GetChild(Code).GetChild(1).GetComponent<Image>().sprite;
                    _PlayerPreview[j].SetNativeSize();
                }
            }
            else
            {
                FatherCharacters.GetChild(i).GetChild(3).gameObject.SetActive(false);
            }
        }
        for (int h = 0; h < _PlayerInstanceUI.Length; h++)
        {
            foreach (Transform children in _PlayerInstanceUI[h])
            {
                // Destroy is deferred to the end of the frame, so the old model stays under the
                // anchor until then.
                Destroy(children.gameObject);
            }
            Instantiate(_PlayerDataCharacter[Code].prefabCharacter, _PlayerInstanceUI[h]);
        }

        // The skin resets to 0 only on a real change. With index 1 stored, SetPlayer(1) keeps the
        // skin, while SetPlayer(0) sets it to 0.
        bool sameCharacter = FindObjectOfType<MatchSettings>()._PlayerIndex == Code;
        FindObjectOfType<MatchSettings>()._PlayerIndex = Code;
        _DataUser.services.data.DataCurrent.CurrentCharacter = _PlayerDataCharacter[Code].NameCharacter;
        if (!sameCharacter) _DataUser.services.data.DataCurrent.CurrentCharacterSkin = 0;
        _DataUser.SaveData();
    }

    public void SetSkin(int Code)
    {
        // Applies the same one-highlight rule as SetPlayer, using child 2 of each skin button. The
        // preview copies both the sprite and the tint of the skin image.
        for (int i = 0; i < FatherSkins.childCount; i++)
        {
            if (i == Code)
            {
                FatherSkins.GetChild(Code).GetChild(2).gameObject.SetActive(true);
                for (int j = 0; j < _PlayerPreview.Length; j++)
                {
                    _PlayerPreview[j].sprite = FatherSkins.GetChild(Code).GetChild(1).GetChild(0).GetComponent<Image>().sprite;
                    _PlayerPreview[j].color = FatherSkins.GetChild(Code).GetChild(1).GetChild(0).GetComponent<Image>().color;
                    _PlayerPreview[j].SetNativeSize();
                }
            }
            else
            {
                FatherSkins.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < _PlayerInstanceUI.Length; i++)
        {
            // Expects the spawned model to be the anchor's first child and to carry a
            // CharacterSkinControl.
            _PlayerInstanceUI[i].GetChild(0).GetComponent<CharacterSkinControl>().SetSkins(Code);
        }
        FindObjectOfType<MatchSettings>().SetPlayerSkin(Code);
    }

    public void Arrow(int x)
    {
        // A value of 0 moves the list down by 100 units, and any other value moves it up by 100.
        // Shifting both offsets by the same amount keeps the list's size.
        if (x == 0)
        {
            FatherCharacters.GetComponent<RectTransform>().offsetMin = new Vector2(FatherCharacters.GetComponent<RectTransform>().offsetMin.x, FatherCharacters.GetComponent<RectTransform>().offsetMin.y - 100);
            FatherCharacters.GetComponent<RectTransform>().offsetMax = new Vector2(FatherCharacters.GetComponent<RectTransform>().offsetMax.x, FatherCharacters.GetComponent<RectTransform>().offsetMax.y - 100);

        }
        else
        {
            FatherCharacters.GetComponent<RectTransform>().offsetMin = new Vector2(FatherCharacters.GetComponent<RectTransform>().offsetMin.x, FatherCharacters.GetComponent<RectTransform>().offsetMin.y + 100);
            FatherCharacters.GetComponent<RectTransform>().offsetMax = new Vector2(FatherCharacters.GetComponent<RectTransform>().offsetMax.x, FatherCharacters.GetComponent<RectTransform>().offsetMax.y + 100);
        }
    }

    public void LoadDataCharacter(string character, int skin)
    {
        // buscar array respectivo
        int characterCode = 0;

        // An unknown name leaves code 0, and with duplicate names the last match wins.
        for (int i = 0; i < _PlayerDataCharacter.Length; i++)
        {
            if (_PlayerDataCharacter[i].NameCharacter == character)
            {
                characterCode = i;
            }
        }
        Debug.Log(character + characterCode.ToString());
        // Unlike SetPlayer, this method saves nothing to DataUser and does not reset the skin.
        FindObjectOfType<MatchSettings>()._PlayerIndex = characterCode;
        for (int i = 0; i < FatherCharacters.childCount; i++)
        {
            if (i == characterCode)
            {
                FatherCharacters.GetChild(characterCode).GetChild(3).gameObject.SetActive(true);

                for (int j = 0; j < _PlayerPreview.Length; j++)
                {
                    _PlayerPreview[j].sprite = FatherCharacters.GetChild(characterCode).GetChild(1).GetComponent<Image>().sprite;
                    _PlayerPreview[j].SetNativeSize();
                }
            }
            else
            {
                FatherCharacters.GetChild(i).GetChild(3).gameObject.SetActive(false);
            }
        }
        for (int h = 0; h < _PlayerInstanceUI.Length; h++)
        {
            foreach (Transform children in _PlayerInstanceUI[h])
            {
                Destroy(children.gameObject);
            }
            // Detaching at once makes the new model child 0 in this same frame. The skin loop
            // below reads it through GetChild(0) while the destroyed models still linger until the
            // frame ends.
            _PlayerInstanceUI[h].DetachChildren();
            Instantiate(_PlayerDataCharacter[characterCode].prefabCharacter, _PlayerInstanceUI[h]);
        }

        for (int i = 0; i < FatherSkins.childCount; i++)
        {
            if (i == skin)
            {
                FatherSkins.GetChild(skin).GetChild(2).gameObject.SetActive(true);
                for (int j = 0; j < _PlayerPreview.Length; j++)
                {
                    _PlayerPreview[j].sprite = FatherSkins.GetChild(skin).GetChild(1).GetChild(0).GetComponent<Image>().sprite;
                    _PlayerPreview[j].color = FatherSkins.GetChild(skin).GetChild(1).GetChild(0).GetComponent<Image>().color;
                    _PlayerPreview[j].SetNativeSize();
                }
            }
            else
            {
                FatherSkins.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < _PlayerInstanceUI.Length; i++)
        {
            Debug.Log("Load DATA CHARACTER" + skin.ToString());
            // skin must be a valid index into the character's CharacterColor array.
            _PlayerInstanceUI[i].GetChild(0).GetComponent<CharacterSkinControl>().SetSkins(skin);
            _PlayerInstanceUI[i].GetChild(0).GetComponent<CharacterSkinControl>().currentSkin = skin;
        }
        FindObjectOfType<MatchSettings>().SetPlayerSkin(skin);
    }
}
