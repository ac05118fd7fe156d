/*
 * Handles login by email against a REST store. Mail turns the email into a key (token), and the
 * player record in dataUser.services is written with PUT or read with GET at a URL built from that
 * key. Start restores the email and name from PlayerPrefs. Save and SaveUser update the record and
 * upload it. LoginWithCorreo fetches it and, on success, switches the panels two seconds later
 * through LoadData. logins[0] is hidden and logins[1] shown after loading, while logins[2] is the
 * status text.
 */
using System;
using UnityEngine;
using TMPro;
using Proyecto26;


public class DatabaseManager : MonoBehaviour
{
    public TMP_InputField nameText;
    public TMP_InputField inputCorreoUser;
    public GameObject[] logins;
    
    public string playerName;
    public string correoUser;
    public string token;

    public DataUser dataUser;

    public bool isLogin;

    void Start()
    {   
        // cargar DATA al Iniciar
        
        correoUser = PlayerPrefs.GetString("Correo");

        // Save stores the name with a four-digit suffix; Nick drops the last four characters, so
        // "ana4821" is shown as "ana".
        playerName = Nick(PlayerPrefs.GetString("PlayerName"));
        inputCorreoUser.text = correoUser;
        nameText.text = playerName;
        correoUser = PlayerPrefs.GetString("Correo");
        // token must be set before PostToDataBase or RetrieveFromDataBaseComplete, because it
        // forms the record URL.
        token = Mail(correoUser).ToLower();
        
    }

    public void Save() 
    {
        playerName = nameText.text;
        // The integer Range excludes its upper bound, so the suffix always has four digits (1000
        // to 9998), which matches the four characters Nick removes.
        playerName += UnityEngine.Random.Range(1000, 9999);
        playerName = playerName.ToLower();
        PlayerPrefs.SetString("PlayerName", playerName);
        Photon.Pun.PhotonNetwork.NickName = playerName;
        // Adicion db
        dataUser.services.data.NickName = playerName;
        dataUser.services.data.DataInfo.LastSession = System.DateTime.Now.ToLongDateString() + " Hora:  " + System.DateTime.Now.ToLongTimeString();
        // Counts one login per Save call, and the upload follows immediately.
        dataUser.services.data.DataInfo.CountLogin +=1;

        PostToDataBase();
    }

    public void LoginWithCorreo()
    {
        correoUser = inputCorreoUser.text;

        PlayerPrefs.SetString("Correo", correoUser);
        // Mail output, lowercased, is the record key, so the same email always maps to the same
        // stored record.
        token = Mail(correoUser);
        token = token.ToLower();

        RetrieveFromDataBaseComplete();
    }

    public void SaveUser() 
    {
        correoUser = inputCorreoUser.text;
        PlayerPrefs.SetString("Correo", correoUser);
        correoUser = PlayerPrefs.GetString("Correo"); 
        token = Mail(correoUser).ToLower();

        PostToDataBase();
    }

    /// <summary>
    /// Keeps the characters before index Length-4: "ana4821" becomes "ana", a four-character name
    /// becomes empty, and a name shorter than four characters comes back unchanged because the
    /// break index is negative.
    /// </summary>
    public string Nick(string _nickName)
    {   
        string NickText1 = _nickName;
        string NickText2 = "";
        for (int i = 0; i < NickText1.Length; i++)
        {   
            if (i == (NickText1.Length - 4)) break;
     
            NickText1[i].ToString();
            NickText2 = NickText2 + NickText1[i].ToString();
        }
        return NickText2;
    }

    public string Mail(string email)
    {
        string MailText1 = email;
        string MailText2 = "";
        for (int i = 0; i < MailText1.Length; i++)
        {   

        switch(MailText1[i].ToString())
        {
            case "@":
                MailText2 += "1";
                break;
            case "_":
                MailText2 += "2";
                break;
            case "-":
                MailText2 += "3";
                break;
            case ".":
                MailText2 += "4";
                break;
            case "/":
                MailText2 += "5";
                break;
            case "*":
                MailText2 += "6";
                break;
            default:
                MailText2 = MailText2 + MailText1[i].ToString();
                break;
        }
        }
        return MailText2;
    }

    public void SavePostDataBase()
    {
        correoUser = PlayerPrefs.GetString("Correo");
        token = Mail(correoUser);
        token = token.ToLower();
        PostToDataBase();
    }

    public void PostToDataBase()
    {
        // Sends the whole services wrapper as a PUT, replacing whatever is stored under this key;
        // the returned promise is not observed.
        RestClient.Put("https://game-database.example/" + token + ".json", dataUser.services);
    }

    public void RetrieveFromDataBaseComplete()
    {
        // On success the fetched wrapper replaces dataUser.services, the name field is filled and
        // the character skin is stored in PlayerPrefs; on failure only the status text changes.
        RestClient.Get<Services<Data>>("https://game-database.example/" + token + ".json").Then(response =>
        {
            Debug.Log("Usuario registrado");
            dataUser.services = response;
            nameText.text = Nick(dataUser.services.data.NickName);
            PlayerPrefs.SetInt("CharacterSkin", dataUser.services.data.DataCurrent.CurrentCharacterSkin);  
            
            logins[2].SetActive(true);
            (logins[2].GetComponent<TextMeshProUGUI>()).text = "LOADING...";
            isLogin = true;
            // Invoke finds the method by its name string, so renaming LoadData stops this call
            // without a compile error.
            Invoke("LoadData", 2);
            
        }).Catch(error =>
        {
            Debug.Log(error);
            logins[2].SetActive(true);
            (logins[2].GetComponent<TextMeshProUGUI>()).text = "UNREGISTERED USER";
            Debug.LogError("usuario no resgistrado");
        });
    }

    /// <summary>
    /// Pushes the loaded record into the menus and swaps panels, hiding the login panel and status
    /// text and showing logins[1]; LoadCurrenData runs both before and after the switch.
    /// </summary>
    private void LoadData() 
    {   
        dataUser.LoadCurrenData();
        logins[0].SetActive(false);
        logins[1].SetActive(true);
        logins[2].SetActive(false);
        dataUser.LoadCurrenData();
    }
}
