/*
 * Shows which Inugi pets and skins the player owns, lets them pick one, and passes the choice to
 * PhotonCreateOrJoinRoom and MatchSettings. Every ownership check looks up an asset ID in
 * Connection.validatedIDs. OnEnable resets the models and player slot icons, gates pet buttons
 * from inugisAssetsIDs and skin buttons through SetInugiSkin, then auto-selects the first owned
 * pet. SelectCharacter must succeed before SelectedInugiSkin runs, because it sets the index that
 * the skin lookup uses. SetPlayersNames and UpdateInugiUI fill the per-player slots with names and
 * pet icons.
 */
using Assets.Scripts.UI.Demo.Connection;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using TMPro;

public class InugiSelection : MonoBehaviour
{
    public GameObject[] characterModels;
    public Button[] characterButtons;
    public Image[] selectedCharacterImages;

    public string[] characterNames;
    public string[] characterInfo;
    public Image[] inugiImages;
    public Sprite[] inugiSkillImage;
    public Sprite[] inugiGrayIcons;
    public Sprite[] inugiIcons;

    [Space]
    public RawImage[] blazeImage;
    public Sprite[] blazeIcons;
    public Sprite[] blazeGrayIcons;
    public Button[] blazeSkinButtons;

    [Space]
    public RawImage[] fuzzyImage;
    public Sprite[] fuzzyIcons;
    public Sprite[] fuzzyGrayIcons;
    public Button[] fuzzySkinButtons;

    [Space]
    public RawImage[] tailyImage;
    public Sprite[] tailyIcons;
    public Sprite[] tailyGrayIcons;
    public Button[] tailySkinButtons;

    [Space]
    public RawImage[] rockieImage;
    public Sprite[] rockieIcons;
    public Sprite[] rockieGrayIcons;
    public Button[] rockieSkinButtons;

    [Space]
    public RawImage[] boltyImage;
    public Sprite[] boltyIcons;
    public Sprite[] boltyGrayIcons;
    public Button[] boltySkinButtons;

    [Space]
    public PlayerDataPet[] playerDataPet;
    public int[] inugisAssetsIDs;
    public int[] blazeSkinsAssetsIDs;
    public int[] tailySkinsAssetsIDs;
    public int[] fuzzySkinsAssetsIDs;
    public int[] rockieSkinsAssetsIDs;
    public int[] boltySkinsAssetsIDs;

    public Text[] playerNames;
    public Text[] Usernames;

    public Image inugiSkill;
    public Text inugiName;
    public TextMeshProUGUI inugiInfo;
    /// <summary>
    /// Stays -1 until the first successful SelectCharacter.
    /// </summary>
    private int selectedCharacterIndex = -1;
    private int selectedCharacterImageIndex = -1;
    private bool characterLocked = false;


    public PhotonCreateOrJoinRoom photonCreateOrJoinRoom;

    private void OnEnable()
    {
        inugiSkill.gameObject.SetActive(false);

        // Deactivate all models at the start
        foreach (GameObject model in characterModels)
        {
            model.SetActive(false);
        }

        // Iconos gris oscuro de los personajes.
        foreach (Image image in selectedCharacterImages)
        {
            // Cambiar color a clear.
            image.color = Color.clear;
        }

        // Verificar la billetera para los personajes y establecer los botones.
        for (int i = 0; i < characterButtons.Length; i++)
        {
            // These arrays are parallel and indexed by pet button. inugisAssetsIDs, inugiImages,
            // inugiIcons and inugiGrayIcons each need an entry for every element of
            // characterButtons.
            if (IsInugiInWallet(inugisAssetsIDs[i]))
            {
                inugiImages[i].sprite = inugiIcons[i];
                characterButtons[i].GetComponent<Button>().interactable = true;
            }
            else
            {
                inugiImages[i].sprite = inugiGrayIcons[i];
                characterButtons[i].GetComponent<Button>().interactable = false;
            }
        }

        SetInugiSkin();

        // Auto-selects the first owned pet among the five, and adding 1000000 to i ends the loop
        // after that one. For example, if only index 1 is owned, SelectCharacter(1) runs and i
        // then jumps past 5.
        for (int i = 0; i < 5; i++)
        {
            // Uses GetCharacterAssetID's local list, not the inugisAssetsIDs field used above.
            if (IsInugiInWallet(GetCharacterAssetID(i)))
            {
                FindObjectOfType<InugiSelection>().SelectCharacter(i);
                i += 1000000;
            }
        }
    }

    public void SetInugiSkin()
    {
        // Each of the five skin groups applies the same rule per button. Owned IDs show the
        // colored texture and enable the button, and the rest show the gray texture and disable
        // it. Each group's image, icon, gray-icon and ID arrays must match its button count.
        for (int i = 0; i < blazeSkinButtons.Length; i++)
        {
            if (IsInugiInWallet(blazeSkinsAssetsIDs[i]))
            {
                blazeImage[i].texture = blazeIcons[i].texture;
                blazeSkinButtons[i].GetComponent<Button>().interactable = true;
            }
            else
            {
                blazeImage[i].texture = blazeGrayIcons[i].texture;
                blazeSkinButtons[i].GetComponent<Button>().interactable = false;
            }
        }
        for (int i = 0; i < fuzzySkinButtons.Length; i++)
        {
            if (IsInugiInWallet(fuzzySkinsAssetsIDs[i]))
            {
                fuzzyImage[i].texture = fuzzyIcons[i].texture;
                fuzzySkinButtons[i].GetComponent<Button>().interactable = true;
            }
            else
            {
                fuzzyImage[i].texture = fuzzyGrayIcons[i].texture;
                fuzzySkinButtons[i].GetComponent<Button>().interactable = false;
            }
        }
        for (int i = 0; i < tailySkinButtons.Length; i++)
        {
            if (IsInugiInWallet(tailySkinsAssetsIDs[i]))
            {
                tailyImage[i].texture = tailyIcons[i].texture;
                tailySkinButtons[i].GetComponent<Button>().interactable = true;
            }
            else
            {
                tailyImage[i].texture = tailyGrayIcons[i].texture;
                tailySkinButtons[i].GetComponent<Button>().interactable = false;
            }
        }
        for (int i = 0; i < rockieSkinButtons.Length; i++)
        {
            if (IsInugiInWallet(rockieSkinsAssetsIDs[i]))
            {
                rockieImage[i].texture = rockieIcons[i].texture;
                rockieSkinButtons[i].GetComponent<Button>().interactable = true;
            }
            else
            {
                rockieImage[i].texture = rockieGrayIcons[i].texture;
                rockieSkinButtons[i].GetComponent<Button>().interactable = false;
            }
        }
        for (int i = 0; i < boltySkinButtons.Length; i++)
        {
            if (IsInugiInWallet(boltySkinsAssetsIDs[i]))
            {
                boltyImage[i].texture = boltyIcons[i].texture;
                boltySkinButtons[i].GetComponent<Button>().interactable = true;
            }
            else
            {
                boltyImage[i].texture = boltyGrayIcons[i].texture;
                boltySkinButtons[i].GetComponent<Button>().interactable = false;
            }
        } 
    }

    public void SetPlayersNames(string[] CurrentPlayersInRoom)
    {
        for (int i = 0; i < playerNames.Length; i++)
        {
            // Slots beyond the room's player count are blanked, icon included. Names beyond the
            // length of playerNames are ignored.
            if (i < CurrentPlayersInRoom.Length)
            {
                playerNames[i].text = CurrentPlayersInRoom[i]; // Actualiza el campo de texto con el nombre del jugador.
            }
            else
            {
                playerNames[i].text = "";
                selectedCharacterImages[i].sprite = null;
            }
        }

    }

    public void SelectCharacter(int characterIndex)
    {
        if (string.IsNullOrEmpty(FindObjectOfType<Connection>().myAddr))
        {
            return;
        }

        // Verificar si el personaje está disponible.
        int characterAssetID = GetCharacterAssetID(characterIndex);
        // Selection is ignored while characterLocked is set or when the pet is not owned.
        if (!characterLocked && IsInugiInWallet(characterAssetID))
        {
            // Desactivar modelos.
            foreach (var model in characterModels)
            {
                model.SetActive(false);
            }

            // Activar el personaje seleccionado. 
            characterModels[characterIndex].SetActive(true);
            selectedCharacterIndex = characterIndex;
            selectedCharacterImageIndex = characterIndex;


            inugiName.text = characterNames[selectedCharacterIndex];
            inugiInfo.text = characterInfo[selectedCharacterIndex];

            //Activar la habilidad de Inugi.
            inugiSkill.gameObject.SetActive(true);
            inugiSkill.sprite = inugiSkillImage[selectedCharacterIndex];


            // seleccion de inugi
            photonCreateOrJoinRoom.SelectInugi(characterIndex);

            // Every pet change starts on skin 0. The pet name recorded in MatchSettings comes from
            // DataUserVariables by index.
            SelectedInugiSkin(0);
            FindObjectOfType<MatchSettings>().SetPlayerPet(DataUserVariables.GetInugiNameByCode(characterIndex));
        }
    }
  
    public int GetCharacterAssetID(int characterIndex)
    {
        int[] characterAssetIDs = {
            1166579975, 1166502923, 1166590241,
            1166485390, 1166518213
        };

        if (characterIndex >= 0 && characterIndex < characterAssetIDs.Length)
        {
            // Each valid lookup also asks Connection to re-verify wallet assets before the ID is
            // returned.
            FindObjectOfType<Connection>().VerifyWalletAssets();
            return characterAssetIDs[characterIndex];
        }
        else
        {
            Debug.LogError("Índice de personaje fuera de rango.");
            return -1;
        }
    }

    public int GetSkinAssetID(int characterIndex)
    {
        // Eight skin IDs cover indices 0 to 7. Any other index logs an error and returns -1.
        int[] characterAssetIDs = {
            1177523610, 1177533295, 1177557421,
            1177931541, 1177932741, 1177578784,
            1177934339, 1177568115
        };

        if (characterIndex >= 0 && characterIndex < characterAssetIDs.Length)
        {
            FindObjectOfType<Connection>().VerifyWalletAssets();
            return characterAssetIDs[characterIndex];
        }
        else
        {
            Debug.LogError("Índice de skin fuera de rango.");
            return -1;
        }
    }

    public void SelectedInugiSkin(int Code)
    {
        // Throws while selectedCharacterIndex is still -1, or when Code is beyond that pet's
        // skinsMaterials.
        var selectedSkin = playerDataPet[selectedCharacterIndex].skinsMaterials[Code];

        // Cambiar los materiales del personaje
        var materials = selectedSkin.materialSkin;
        // Replaces the whole materials array on the first SkinnedMeshRenderer found under the
        // selected model.
        characterModels[selectedCharacterIndex].GetComponentInChildren<SkinnedMeshRenderer>().materials = materials;

        FindObjectOfType<MatchSettings>().SetPlayerPetSkin(Code);
    }

    public void UpdateInugiUI(int playerIndex, int inugiIndex)
    {
        UpdateSelectedInugi(playerIndex, inugiIndex);
    }

    private void UpdateSelectedInugi(int playerIndex, int inugiIndex)
    {
        // White undoes the clear color set in OnEnable, so the pet icon shows in that player's
        // slot.
        selectedCharacterImages[playerIndex].color = Color.white;
        selectedCharacterImages[playerIndex].sprite = inugiIcons[inugiIndex];

    }

    // Condicion de inugi desbloqueado.
    public bool IsInugiInWallet(int inugiAssetID)
    {
        // Serves both pet IDs and skin IDs.
        return FindObjectOfType<Connection>().validatedIDs.Contains(inugiAssetID);
    }
}
