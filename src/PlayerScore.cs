/*
 * Gives the player a random score and writes a fixed profile to a cloud database over REST, keyed
 * by the typed name. It fetches either the score record or the full profile back by name. Requests
 * go through RestClient promises, so their results reach the user and services fields only when
 * the callbacks run. It can also read the profile from a JSON file in the project's Resources
 * folder and write it back. A new User takes its score from the static playerScore that Start
 * sets.
 */
using UnityEngine;
using Proyecto26;
using UnityEngine.UI;
using System;

public class PlayerScore : MonoBehaviour
{

    System.Random random =  new System.Random();
    public Text scoreText;
    public InputField nameText;
    public string playerName;
    /// <summary>
    /// This is static, so every instance shares it, and the User constructor reads it as the
    /// default score.
    /// </summary>
    public static int playerScore;
    public bool existUser;
    /// <summary>
    /// This is built during field initialization, before Start assigns playerScore, so its
    /// userScore holds whatever the static held then (0 on first load) until a fetch replaces user.
    /// </summary>
    User user = new User();
    public string idToken;
    public string localId;
    public string AuthKey="";
    public string path;
    public string jsonString;
    public Services<Data> services = new Services<Data>();

    void Start()
    {
        // The upper bound of Next is exclusive, so the score is between 10 and 100 inclusive.
        playerScore = random.Next(10,101);
        scoreText.text = "Score " + playerScore.ToString();
    }

    public void OnSubmit()
    {
        playerName = nameText.text;
        PostToDataBase();
    }

    public void OnGetScore()
    {
        // The GET only starts here. UpdateScore on the next line shows the current user at once,
        // and the callback calls UpdateScore again when the response arrives.
        RetrieveFromDataBase();
        UpdateScore();
    }
    
    public void UpdateScore()
    {
        scoreText.text = "Score " + user.userScore.ToString();
    }

    /// <summary>
    /// Sends a fixed profile whose only input is playerName, used as the key. PUT replaces whatever
    /// is already stored under that key.
    /// </summary>
    public void PostToDataBase()
    {
        User user = new User();
        // These locals shadow the user and services fields, so the fields keep their previous
        // values after the upload.
        Services<Data> services = new Services<Data>();
        services.data = new Data(){    
     
            NickName = "River" ,     
            DataCurrent = new DataCurrent()
            {
                CurrentLevel  = 20,
                CurrentBitcoin  = 1000,
                CurrentMoney  = 1000,
                CurrentCharacter  = "Player_1",
                CurrentCharacterSkin  = 0,
                CurrentPet  = "Tierra",
                CurrentPetSkin  = 0,
                CurrentWeapon  = "Gun",
                CurrentWeaponSkin = 0
                            },

            DataTotal = new DataTotal() 
                            {
                               Characters = new Character[]
                               {
                                    new Character()
                                    {
                                        Name = "player_1",
                                        Skins = new int[]{1,2,3}
                                    },
                                    new Character()
                                    {
                                        Name = "player_2",
                                        Skins = new int[]{4,5,6}
                                    },
                                    new Character()
                                    {
                                        Name = "player_3",
                                        Skins = new int[]{7,8,9}
                                    }
                               },

                               Pets = new String[]{"Tierra", "Lobo","Dragon"},
                               Gems = new String[]{"Gema1", "Gema2","Gema3"},
                               Weapons = new Weapon[] 
                                {
                                    new Weapon()
                                    {
                                        Upgrades = new int[]{4,5,6},
                                        Name = "Franco",
                                        Skins = new int[]{7,8,9}
                                    },
                                    new Weapon()
                                    {
                                        Upgrades = new int[]{4,5,6},
                                        Name = "Fusil",
                                        Skins = new int[]{7,8,9}
                                    },
                                    new Weapon()
                                    {
                                        Upgrades = new int[]{4,5,6},
                                        Name = "Gun",
                                        Skins = new int[]{7,8,9}
                                    }
                                }


        } };
        // EscapeDataString keeps the name as one path segment: a name of "a b" becomes "a%20b",
        // and a slash is escaped as well.
        RestClient.Put("https://game-data.example/"+Uri.EscapeDataString(playerName)+".json", services);       
    }

    /// <summary>
    /// Fetches the record stored under the typed name as a User, stores it in user and refreshes
    /// the score text, with existUser set to true inside the callback when a record came back.
    /// </summary>
    public void RetrieveFromDataBase()
    {
        existUser = false;
        RestClient.Get<User>("https://score-data.example/"+Uri.EscapeDataString(nameText.text)+".json").Then(response =>{
            Debug.Log("entra");
            // The response replaces the whole user object, so the initial default score is lost
            // once a fetch succeeds.
            user = response;
            if(user==null)
            {
            Debug.Log("no trae nada");
            user = new User();
            }
            Debug.Log("no trae nadaaa"+user.userScore);
            UpdateScore();
            existUser = response != null;
        }).Catch(error =>{
            Debug.Log(error);
        }); 
        if(!existUser)
        {
            Debug.Log("no existe usuario");  
        }
        else
        {
            Debug.Log("SI EXISTE");
        }
    }

    /// <summary>
    /// Reads the same key as the full Services&lt;Data&gt; shape into the services field, which
    /// SaveData later writes to disk.
    /// </summary>
    public void RetrieveFromDataBaseComplete()
    {
        existUser = false;
        RestClient.Get<Services<Data>>("https://score-data.example/"+Uri.EscapeDataString(nameText.text)+".json").Then(response =>{
            Debug.Log("entra");
            services = response;
            existUser = true;
        }).Catch(error =>{
            Debug.Log(error);
        }); 
        if(!existUser)
        {
            Debug.Log("no existe usuario");  
        }
        else
        {
            Debug.Log("SI EXISTE");
        }
    }


    /// <summary>
    /// Sends a JSON body with the email and password and stores the returned token and id when the
    /// call succeeds. Errors are only logged.
    /// </summary>
    void SignUpUser(string email, string userName, string password)
    {
        // The values are inserted without escaping, so they must contain no quotes or backslashes
        // for the body to stay valid JSON.
        string userData = "{\"email\":\""+ email+"\",\"password\":\""+ password+"\",\"returnSecureToken\":true}";
        RestClient.Post<SignResponse>("https://identitytoolkit.googleapis.com/v1/accounts:signInWithCustomToken?key="+AuthKey,userData).Then(response =>
        {
            // The response fields are filled by name into SignResponse's idToken and localId.
            idToken = response.idToken;
            localId = response.localId;
        }).Catch(error =>
        {
            Debug.Log(error);        
        });
    }

    void SignInUser(string email, string password)
    {
    }
    
    /// <summary>
    /// Loads the profile from DataUser.json under Application.dataPath/Resources, parses it with
    /// JsonUtility, caches it in services and returns it.
    /// </summary>
    Services<Data> getData()
    {
        path = Application.dataPath + "/Resources/DataUser.json";
        // File.ReadAllText throws if the file is missing, so the file must exist before this is
        // called.
        jsonString = System.IO.File.ReadAllText(path);      
        Services<Data> json = JsonUtility.FromJson<Services<Data>>(jsonString);
        services = json;
        Data data = json.data;
        var dataCurrent = data.DataCurrent;
        var dataTotal = data.DataTotal;

        return json;
    }
    /// <summary>
    /// Serializes the cached services to JSON and writes it to the Resources folder.
    /// </summary>
    public void SaveData()
    {
        path = Application.dataPath + "/Resources/DataUser.json";
       
        string userJsonDefault = JsonUtility.ToJson(services);

        // WriteAllText creates the file or overwrites all of its contents.
        System.IO.File.WriteAllText(path, userJsonDefault);
    }
}
/// <summary>
/// Serializable, so its public fields can be filled from fetched JSON by field name.
/// </summary>
[System.Serializable]
public class User
{
    public string userName;
    public int userScore;

    /// <summary>
    /// The default score is whatever the static playerScore holds at the moment the object is
    /// constructed.
    /// </summary>
    public User()
    {
        userScore = PlayerScore.playerScore;
    }
}
