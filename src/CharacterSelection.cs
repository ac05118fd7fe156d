/*
 * Gates a fixed set of character panels by whether each panel's asset ID appears in
 * Connection.validatedIDs, and lets the player pick an owned one. characterPanels, selectedPanels,
 * characters, characterIcons, characterGrayIcons and characterAssetIDs are parallel arrays indexed
 * by panel. Selecting a character swaps its panel for the selected view, shows pveButton and
 * pvpButton, and records a "Player_n" name in MatchSettings. ConfirmSelection then spawns the
 * model through CreatePlayerInGame and opens the Inugi menu.
 */
using Assets.Scripts.UI.Demo.Connection;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.SocialPlatforms.Impl;

public class CharacterSelection : MonoBehaviour
{
    [SerializeField] private DemoUIManager manager;

    public GameObject[] characterPanels;
    public GameObject[] selectedPanels;
    public GameObject[] characters;
    public Image[] characterIcons;
    public Sprite[] characterGrayIcons;
    public int[] characterAssetIDs;
    public Button infoBtn;
    public GameObject infoPanel;
    private bool isPanelActive = false;
    private GameObject[] selectedCharacters;

    public CreatePlayerInGame createPlayer;
    private int selectedCharacterIndex;

    public Button pveButton;
    public Button pvpButton;

    void Start()
    {
        pveButton.gameObject.SetActive(false);    
        pvpButton.gameObject.SetActive(false);    

        infoPanel.SetActive(false);
        infoBtn.onClick.AddListener(Information);

        selectedCharacters = new GameObject[characterPanels.Length];

        for (int i = 0; i < characterPanels.Length; i++)
        {
            // Characters the player does not own get the gray icon and a disabled button, but they
            // stay visible.
            if (IsCharacterInWallet(characterAssetIDs[i]))
            {
                characterPanels[i].GetComponent<Button>().interactable = true;
            }
            else
            {
                characterIcons[i].sprite = characterGrayIcons[i];
                characterPanels[i].GetComponent<Button>().interactable = false;
            }
            characterPanels[i].SetActive(true);
            selectedPanels[i].SetActive(false);
            characters[i].SetActive(false);
        }

        // This call comes after the loop above, so Start gates panels on whatever IDs Connection
        // had already validated.
        FindObjectOfType<Connection>().VerifyWalletAssets();

    }

    public void Information()
    {
        isPanelActive = !isPanelActive;
        infoPanel.SetActive(isPanelActive);
    }

    public void SelectCharacter(int characterIndex)
    {
        // Selection does nothing until Connection has an address.
        if (string.IsNullOrEmpty(FindObjectOfType<Connection>().myAddr))
        {
            Debug.LogError("La dirección de la billetera no está configurada. Llamada desde character");
            return;
        }

        // The ID comes from the local list in GetCharacterAssetID, not from the serialized
        // characterAssetIDs field.
        int characterAssetID = GetCharacterAssetID(characterIndex);
        if (IsCharacterInWallet(characterAssetID))
        {
            for (int i = 0; i < characterPanels.Length; i++)
            {
                selectedCharacters[i] = characters[i];
                characterPanels[i].SetActive(i != characterIndex);
                selectedPanels[i].SetActive(i == characterIndex);
                characters[i].SetActive(i == characterIndex);
                selectedCharacterIndex = characterIndex;

                if (selectedCharacterIndex == characterIndex)
                {
                    pveButton.gameObject.SetActive(true);
                    pvpButton.gameObject.SetActive(true);
                    // Names are 1-based, so index 2 records "Player_3".
                    FindObjectOfType<MatchSettings>().SetPlayerCharacter("Player_" + (characterIndex + 1).ToString());
                }
            }

        }
        else
        {
            // If the ownership check fails, the clicked panel is greyed out and disabled.
            characterPanels[characterIndex].GetComponent<Button>().interactable = false;
            characterIcons[characterIndex].sprite = characterGrayIcons[characterIndex];
        }
    }

    private int GetCharacterAssetID(int characterIndex)
    {
        // Six IDs cover indices 0 to 5. Any other index logs an error and returns -1.
        int[] characterAssetIDs = {
            1173074082, 1173184902, 1173077569,
            1173188079, 1173059803, 1212747879
        };

        if (characterIndex >= 0 && characterIndex < characterAssetIDs.Length)
        {
            return characterAssetIDs[characterIndex];
        }
        else
        {
            Debug.LogError("Índice de personaje fuera de rango.");
            return -1;
        }
    }

    private bool IsCharacterInWallet(int characterAssetID)
    {
        return FindObjectOfType<Connection>().validatedIDs.Contains(characterAssetID);
    }

    public void ConfirmSelection()
    {
        // selectedCharacterIndex defaults to 0, so confirming without a pick spawns the first
        // character.
        createPlayer.GetComponent<CreatePlayerInGame>().InstantiateSelectedCharacter(characters[selectedCharacterIndex], selectedCharacterIndex);

        Debug.Log("Jugador confirmó la selección de personaje.");
        manager.characterMenuObject.SetActive(false);
        manager.inugiMenuObject.SetActive(true);
    }
}
