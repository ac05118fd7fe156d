/*
 * Drives address-based login and registration against an HTTP backend through two coroutines, then
 * mirrors the resulting player into MatchSettings.CurrentUser. LoginPost posts the address and
 * branches on the response msg: a found record becomes CurrentUser and leads to the main menu,
 * while a missing one shows the register panels. RegisterPost posts the address and a nickname;
 * when the reply parses, it builds a fresh CurrentUser. Both success paths end in ShowMainMenu,
 * which hides both panel groups and starts the Photon connection. The nested classes mirror the
 * backend JSON, so JsonUtility fills them by field name.
 */
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System;
using UnityEngine;
using UnityEngine.Networking;
using TMPro;
using Assets.Scripts.UI.Demo.Connection;

public class ServerManager : MonoBehaviour
{

    public GameObject[] LoginSection;
    public GameObject[] RegisterSection;
    public GameObject LoadingSection;
    public PhotonConnectFromMenu _PhotonConnectToServer;
    /// <summary>
    /// Its myAddr seeds the address sent in requests until SetAddress overrides it.
    /// </summary>
    Connection _myConnection = new Connection();

    [System.Serializable]
    public class ServerRegisterResult
    {
        public string msg;
        public string userId;
    }

    [System.Serializable]
    public class LoginResult
    {
        public string msg;
        public LoginResultData[] data;
    }

    [System.Serializable]
    public class LoginResultData
    {
        public string _id;
        public string address;
        public string nickname;
        /// <summary>
        /// Sub-objects start non-null, so reading them on a freshly created user does not throw.
        /// </summary>
        public PlayerStadistics playerStadistics = new PlayerStadistics();
        public LoginResultCurrentData currentData = new LoginResultCurrentData();
        public LoginResulttotalInfo totalInfo = new LoginResulttotalInfo();
        public LoginResulttotalItems totalItems = new LoginResulttotalItems();
    }

    [System.Serializable]
    public class LoginResultCurrentData
    {
        public int currentToken;
        public string currentCharacter;
        public int currentCharacterSkin;
        public int currentLevel;
        public int currentMoney;
        public string currentPet;
        public int currentPetSkin;
        public string currentWeapon;
        public int currentWeaponSkin;
    }

    [System.Serializable]
    public class LoginResulttotalInfo
    {
        public int CountLogin;
        public string LastSession;
        public int Lose;
        public int Wins;
    }

    [System.Serializable]
    public class LoginResulttotalItems
    {
        /// <summary>
        /// Empty arrays rather than null make playerHasPet loop zero times and return false for a
        /// user with no items.
        /// </summary>
        public LoginResultCharacters[] characters = new LoginResultCharacters[0];
        public string[] pets = new string[0];
    }

    [System.Serializable]
    public class LoginResultCharacters
    {
        public string name;
    }

    /// <summary>
    /// Shared with MatchSettings after Awake; whenever this field is replaced, SetCurrentUser must
    /// run again to push the new object there.
    /// </summary>
    public LoginResultData CurrentUser;

    string _myAdressString;

    void Awake()
    {
        _myAdressString = _myConnection.myAddr;
        // Requires a MatchSettings in the scene; both components then refer to the same object
        // until one of them is replaced.
        CurrentUser = FindAnyObjectByType<MatchSettings>().CurrentUser;
    }

    public void SetCurrentUser() 
    {
        FindAnyObjectByType<MatchSettings>().CurrentUser = CurrentUser;
    }

    /// <summary>
    /// Compares trimmed, lowercased names, so " Dragon" matches "dragon".
    /// </summary>
    public bool playerHasPet(string PetName) 
    {
        print("checking " + PetName);
        for (int i = 0; i < CurrentUser.totalItems.pets.Length; i++)
        {
            if (CurrentUser.totalItems.pets[i].Trim().ToLower() == PetName.Trim().ToLower())
            {                
                return true;
            }
        }

        return false;
    }

    public TMP_InputField _InputNickname;

    /// <summary>
    /// Returns the literal string "null", not a null reference, when there is no user or no
    /// nickname.
    /// </summary>
    public string CurrentPlayerName() 
    {
        if (CurrentUser == null)
            return "null";
        if (CurrentUser.nickname == null)
            return "null";

        return CurrentUser.nickname;
    }

    public void RegisterAction()
    {
        // The length check applies to the input field, while the posted nickname is read from the
        // PlayerPrefs key MyAddress.
        if (_InputNickname.text.Trim().Length >= 5)
        {
            StartCoroutine(RegisterPost());
        }
    }

    IEnumerator RegisterPost() 
    {
        LoadingSection.SetActive(true);

        WWWForm post = new WWWForm();
        post.AddField("address", _myAdressString);
        post.AddField("nickname", PlayerPrefs.GetString("MyAddress"));
        UnityWebRequest www = UnityWebRequest.Post("http://203.0.113.10/src/createplayer.php", post);
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            LoadingSection.SetActive(false);
        }
        else
        {
            // This exact reply marks an address that is already registered; only the loading panel
            // is hidden.
            if (www.downloadHandler.text == "address exists")
            {
                LoadingSection.SetActive(false);
            }
            else
            {
                bool _Registered = true;

                try
                {
                    // FromJson throws on text that is not valid JSON, and the catch below then
                    // treats registration as failed. Only _id is taken from the reply; address and
                    // nickname come from PlayerPrefs.
                    var _TempData = JsonUtility.FromJson<LoginResultData>(www.downloadHandler.text);

                    CurrentUser = new LoginResultData();
                    CurrentUser.currentData = new LoginResultCurrentData();
                    CurrentUser.address = PlayerPrefs.GetString("MyAddress");
                    CurrentUser._id = _TempData._id;
                    CurrentUser.nickname = PlayerPrefs.GetString("MyAddress").Trim();
                    SetCurrentUser();
                    ShowMainMenu();
                }
                catch (Exception)
                {
                    _Registered = false;
                }

                if (_Registered)
                {
                    SetCurrentUser();
                    ShowMainMenu();
                }
                else
                {
                    LoadingSection.SetActive(false);
                }

            }
        }
    }

    public void LoginAction()
    {   
        StartCoroutine(LoginPost());       
    }

    /// <summary>
    /// Overrides the address read in Awake and starts a login straight away.
    /// </summary>
    public void SetAddress(string GetAddress)
    {
        _myAdressString = GetAddress;
        LoginAction();
    }

    IEnumerator LoginPost()
    {
        WWWForm post = new WWWForm();
        post.AddField("address", _myAdressString);
        UnityWebRequest www = UnityWebRequest.Post("http://203.0.113.10/src/readplayer.php", post);
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {
            var _TempData = JsonUtility.FromJson<LoginResult>(www.downloadHandler.text);

            // The match is on the exact message text. The first data entry is taken and its
            // nickname is set to its address; an empty data array would throw here.
            if (_TempData.msg == "address exists - http response code 200")
            {
                _TempData.data[0].nickname = _TempData.data[0].address;
                CurrentUser = _TempData.data[0];

                SetCurrentUser();
                ShowMainMenu();
            }
            else if (_TempData.msg == "address doesn't exist")
            {
                ShowRegisterMenu();
            }
            else
            {
                // Any other message is only logged, and the panels stay as they are.
                Debug.Log("error");
                Debug.Log(_TempData.msg);
            }
        }
    }

    /// <summary>
    /// Hides the loading, login and register panels, then asks Photon to connect.
    /// </summary>
    private void ShowMainMenu()
    {
        LoadingSection.SetActive(false);
        for (int i = 0; i < LoginSection.Length; i++)
        {
            LoginSection[i].SetActive(false);
        }
        for (int i = 0; i < RegisterSection.Length; i++)
        {
            RegisterSection[i].SetActive(false);
        }
        _PhotonConnectToServer.StartConnect();
    }

    /// <summary>
    /// Hides loading and login and shows every register panel, leaving the Photon connection
    /// untouched.
    /// </summary>
    private void ShowRegisterMenu()
    {
        LoadingSection.SetActive(false);
        for (int i = 0; i < LoginSection.Length; i++)
        {
            LoginSection[i].SetActive(false);
        }
        for (int i = 0; i < RegisterSection.Length; i++)
        {
            RegisterSection[i].SetActive(true);
        }
    }
}
