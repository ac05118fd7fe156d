/*
 * Holds the match mode, weapon codes and the logged-in user's data across scene loads. The setters
 * and getters read and write CurrentUser.currentData directly.
 */
using UnityEngine;

public class MatchSettings : MonoBehaviour
{
    public MatchTypes _MatchType;
    public int _PetAbility;
    public int _HandWeaponCode;
    public int _SemiWeaponCode = 4;
    public int _HeavyWeaponCode = 6;
    public int _PlayerIndex;

    [Header("Current Data")]
    public ServerManager.LoginResultData CurrentUser;
    
    /// <summary>
    /// This setter and the three that follow change the stored user data in place. Nothing is sent
    /// to a server here.
    /// </summary>
    public void SetPlayerPet(string PetName)
    {
        CurrentUser.currentData.currentPet = PetName;
    }
    public void SetPlayerCharacter(string CharacterName)
    {
        CurrentUser.currentData.currentCharacter = CharacterName;
    }
    public void SetPlayerPetSkin(int GetCode)
    {
        CurrentUser.currentData.currentPetSkin = GetCode;
    }
    public void SetPlayerSkin(int GetCode)
    {
        CurrentUser.currentData.currentCharacterSkin = GetCode;
    }
    public string GetPlayerPet()
    {
        return CurrentUser.currentData.currentPet;
    }
    public string GetPlayerCharacter()
    {
        return CurrentUser.currentData.currentCharacter;
    }
    public int GetPlayerPetSkin()
    {
        return CurrentUser.currentData.currentPetSkin;
    }
    public int GetPlayerSkin()
    {
        return CurrentUser.currentData.currentCharacterSkin;
    }
    private void Awake()
    {
        // When more than one object tagged "LocalData" exists, this copy destroys itself. Destroy
        // takes effect at the end of the frame, so DontDestroyOnLoad still runs on it.
        if (GameObject.FindGameObjectsWithTag("LocalData").Length > 1)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this.gameObject);
    }
    /// <summary>
    /// Linear search through DataUserVariables.InugiCodes. It returns the first matching index, or
    /// -1 when the name is absent.
    /// </summary>
    public int GetPetIndex(string PetName)
    {
        for(int i = 0; i < DataUserVariables.InugiCodes.Length; i++)
        {
            if(DataUserVariables.InugiCodes[i] == PetName) 
            {
                return i;
            }
        }
        // Si no se encuentra la cadena, devolvemos -1
        return -1;
    }
    private void Start()
    {
        DontDestroyOnLoad(this.gameObject);
    }
    public MatchTypes GetMatchType()
    {
        return _MatchType;
    }
    public ServerManager.LoginResultCurrentData GetDataUser()
    {
        return CurrentUser.currentData;
    }
    /// <summary>
    /// Splits on '_' and parses the second piece, so "skin_3" gives 3. With no underscore the array
    /// index throws, and a non-numeric piece makes int.Parse throw.
    /// </summary>
    public int GetNumber(string dataCurrent)
    {
        return int.Parse(dataCurrent.Split("_"[0])[1]);
    }
   
}
