/*
 * Sets up one player's look and pet. On Awake the locally owned copy passes the match's user data
 * to SetupAction. SetPlayerConfiguration then takes the login data, picks the pet prefab by name,
 * spawns and wires the pet, applies colours and enables the pet powers. The pet is a separate
 * scene object tied to this player by PlayerID. It is moved or toggled on revive and destroyed
 * when this component is disabled.
 */
using Photon.Pun;
using UnityEngine;

public class PlayerConfig : MonoBehaviour
{    
    public int PlayerID;
    public GameObject Character;
    public GameObject PetPrefab;
    public GameObject Pet;
    public Transform PetSpawnPoint;
    public Color CharacterColor = Color.blue;
    public Color PetColor = Color.blue;
    
    

    public Material[] CharacterMaterial;
    public Material[] PetMaterial;
    [Header("DataCurrent")]
    public PlayerDataCharacter playerDataCharacter;
    public PlayerDataPet[] playerDataPet;
    public string currentPet = "Tierra";
    public int skinPet;
    public int numPet;

    public PetPower _petPower;

    private ServerManager.LoginResultCurrentData _PlayerData;
    private Vector3 startOffset;

    private void Awake()
    {
        if (GetComponent<PhotonPlayerController>()._IsMine())
        {
            GetComponent<PhotonPlayerController>().SetupAction(GameObject.FindGameObjectWithTag("LocalData").GetComponent<MatchSettings>().GetDataUser());
            
            
        }
    }
    public void SetPlayerConfiguration(ServerManager.LoginResultCurrentData _GetPlayerData)
    {
        
        _PlayerData = _GetPlayerData;

        currentPet = _GetPlayerData.currentPet;
        skinPet = _GetPlayerData.currentPetSkin;
        // The character colour is looked up by skin index, which must be within
        // playerDataCharacter.CharacterColor.
        CharacterColor = playerDataCharacter.CharacterColor[_GetPlayerData.currentCharacterSkin];
        // Order matters: SetPet picks the prefab SpawnPet needs, and SpawnPet creates the Pet that
        // ChangeColor and SetPowers use.
        SetPet();
        PlayerID = GetComponent<PhotonPlayerController>().GetID();
        GetComponentInChildren<ID_Player>().ID = PlayerID;

        SpawnPet();
        
        ChangeColor();
        _petPower.SetPowers();
    }

    private void SetPet()
    {
        for (int i = 0; i < playerDataPet.Length; i++)
        {

            // The name match ignores case, so tierra matches Tierra. If several entries match, the
            // last wins; with none, the prefab and numPet stay as they were.
            if (currentPet.ToLower() == playerDataPet[i].NamePet.ToLower())
            {
                PetPrefab = playerDataPet[i].petGamePlay;
                numPet = i;
            }
        }

        _petPower.currentPet = currentPet;
        _petPower.enabled = true;
    }

    private void OnDisable()
    {
        // Destroying the pet here keeps it from outliving its player.
        RemovePet();
    }
    public void ChangeColor()
    {

        CharacterMaterial = GetComponentInChildren<SkinnedMeshRenderer>().materials;
        foreach (Material material in CharacterMaterial)
        {
            material.color = CharacterColor;
        }

        if (Pet)
        {
            // Renderer.materials returns this pet's own material copies, so the pet colour does
            // not reach other renderers.
            PetMaterial = Pet.GetComponentInChildren<SkinnedMeshRenderer>().materials;


         
            Pet.GetComponent<PetSkinControl>().SetSkins(skinPet);

            foreach (Material material in PetMaterial)
            {
                material.color = PetColor;
            }
        }
    }

    private void SpawnPet()
    {
       
        if (PetPrefab != null)
        {
            Pet = Instantiate(PetPrefab);
            // The pet is kept inactive while it is placed and wired, then shown at the end.
            Pet.SetActive(false);
            Pet.transform.position = PetSpawnPoint.position;
            Pet.GetComponent<ID_Player>().ID = PlayerID;
            GetComponent<PetPower>().petFriend = Pet;

            if (currentPet == "Dragon")
            {
                // Both pet kinds follow this object's first child, which must exist.
                Pet.GetComponent<NavMeshAgentMove>().target = transform.GetChild(0);
                Pet.GetComponent<NavMeshAgentMove>().playerFriend = transform.GetChild(0);
            }
            else
            {
                Pet.GetComponent<NavMeshAgentMove>().target = transform.GetChild(0);
                Pet.GetComponent<NavMeshAgentMove>().playerFriend = transform.GetChild(0);
            }
          
            Pet.SetActive(true);
        }
    }

    public void RefreshPetPosition()
    {

        if (Pet)
        {
            Pet.SetActive(false);

            Vector3 partnerPosition = Pet.GetComponent<NavMeshAgentMove>().playerFriend.position;

            // Places the pet at the partner's x and z with y 0, pushed forward by up to 7 units: a
            // random value of 0.5 puts it 3.5 units ahead.
            Vector3 targetForward = new Vector3(partnerPosition.x, 0, partnerPosition.z) + Pet.GetComponent<NavMeshAgentMove>().playerFriend.forward * 7 * Random.value;


            // The agent and the transform are moved together while the pet is inactive, so the
            // agent starts from the new spot.
            Pet.GetComponent<UnityEngine.AI.NavMeshAgent>().nextPosition = targetForward;
            Pet.transform.position = targetForward;
            Pet.SetActive(true);

        }

    }

    public void ActivatePet(bool State)
    {
        if (Pet)
        {
           
            if (State)

            {
                // Only activation moves the pet, back to PetSpawnPoint.
                Pet.transform.position = PetSpawnPoint.position;
            }
            Pet.SetActive(State);
        }
    }

    private void RemovePet()
    {
        if (Pet != null)
        {
            Destroy(Pet);

        }
    }

}
