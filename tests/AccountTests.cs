/*
 * Tests the email account and score profile flows against the local web services. DatabaseManager
 * saves a player under a key built from the email, logs in with that email, and passes the loaded
 * data to the menus. PlayerScore saves and reads a profile and a score record by player name.
 * Menus and Account build the scene pieces that DatabaseManager and DataUser read, inactive where
 * the menu scene keeps them. Get reads stored records, and Until waits for the asynchronous
 * requests to show up in the store.
 */
using System.IO;
using Proyecto26;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AccountTests : ServicesTest
{
    /// <summary>The menus DataUser loads into, with the parts their loading reads; inactive, as before the menu opens.</summary>
    private static (CharacterMenu, PetMenu, WeaponMenu) Menus()
    {
        // The parent is inactive, so components added under it don't run Awake until something
        // activates them.
        GameObject menus = new GameObject("Menus");
        menus.SetActive(false);
        // Holder makes an empty transform with the given number of child Slot objects;
        // WeaponMenu's two instance holders get four slots each and the other holders get none.
        Transform Holder(int children = 0)
        {
            Transform holder = new GameObject("Holder").transform;
            for (int i = 0; i < children; i++) new GameObject("Slot").transform.SetParent(holder);
            return holder;
        }
        CharacterMenu character = menus.AddComponent<CharacterMenu>();
        character.FatherCharacters = Holder();
        character.FatherSkins = Holder();
        PlayerDataPet pet = ScriptableObject.CreateInstance<PlayerDataPet>();
        pet.NamePet = "Tierra";
        pet.prefabPet = EngineHost.RegisterPrefab("Pet", () => new GameObject("Pet", typeof(PetSkinControl)));
        PetMenu pets = menus.AddComponent<PetMenu>();
        pets.fatherPets = Holder();
        pets.fatherSkins = Holder();
        // The one pet data is named Tierra, the value the login test later expects as the current
        // pet.
        pets._PlayerDataPet = new[] { pet };
        pets._PetInstanceUI = new[] { Holder(), Holder() };
        WeaponMenu weapons = menus.AddComponent<WeaponMenu>();
        weapons._FatherWeapon = Holder();
        weapons._FatherSkins = Holder();
        weapons._WeaponInstanceUI = new[] { Holder(4), Holder(4) };
        return (character, pets, weapons);
    }

    /// <summary>LocalData with the email account, its login, menu and status sections, as the menu scene holds them.</summary>
    private static DatabaseManager Account()
    {
        DatabaseManager database = null;
        // Build sets the scene up, and Step lets the new components start, so DatabaseManager
        // fills its fields from PlayerPrefs before the test reads them.
        EngineHost.Build(() =>
        {
            GameObject localData = new GameObject("LocalData") { tag = "LocalData" };
            localData.AddComponent<MatchSettings>();
            DataUser user = localData.AddComponent<DataUser>();
            (user._CharacterMenu, user._PetMenu, user._WeaponMenu) = Menus();
            database = localData.AddComponent<DatabaseManager>();
            database.dataUser = user;
            database.nameText = new GameObject("Name").AddComponent<TMP_InputField>();
            database.inputCorreoUser = new GameObject("Email").AddComponent<TMP_InputField>();
            // The login sections by index are 0 the login form, 1 the menu and 2 the status text;
            // only the form starts active, matching the activeSelf checks in the tests.
            database.logins = new[] { new GameObject("Login"), new GameObject("Menu"), new GameObject("Status", typeof(TextMeshProUGUI)) };
            database.logins[1].SetActive(false);
            database.logins[2].SetActive(false);
        });
        EngineHost.Step();
        return database;
    }

    /// <summary>
    /// Reads the status section's text, where login reports LOADING... or UNREGISTERED USER.
    /// </summary>
    private static string Status(DatabaseManager database) => database.logins[2].GetComponent<TextMeshProUGUI>().text;

    [Fact]
    public void EmailAccount()
    {
        // The saved nickname carries a four-digit suffix, and the name field shows it without
        // those digits: "river1234" gives "river".
        PlayerPrefs.SetString("Correo", "Ana@Mail.com");
        PlayerPrefs.SetString("PlayerName", "river1234");
        DatabaseManager database = Account();
        DataUser user = database.dataUser;
        Assert.Equal("Ana@Mail.com", database.inputCorreoUser.text);
        Assert.Equal("river", database.nameText.text);

        user.services.data.DataCurrent.CurrentPet = "Tierra";
        user.services.data.DataCurrent.CurrentWeaponSkin = 2;
        database.nameText.text = "River";
        database.Save();
        string nickname = PlayerPrefs.GetString("PlayerName");
        Assert.Matches("^river[0-9]{4}$", nickname);
        Until(() => Get("/ana1mail4com.json").Contains("\"NickName\":\"" + nickname + "\""));

        // Keeps the services object from before login, to prove that login replaces it with the
        // one read from the store.
        Services<Data> local = user.services;
        database.LoginWithCorreo();
        Until(() => database.logins[2].activeSelf);
        Assert.Equal("LOADING...", Status(database));
        Assert.NotSame(local, user.services);
        Assert.Equal(nickname, user.services.data.NickName);
        Assert.False(database.logins[1].activeSelf);
        // Two seconds after LOADING shows, the form and status are hidden, the menu is shown, and
        // the stored pet and weapon skin have reached the menus.
        EngineHost.StepSeconds(2f);
        Assert.False(database.logins[0].activeSelf);
        Assert.True(database.logins[1].activeSelf);
        Assert.False(database.logins[2].activeSelf);
        Assert.Equal("Tierra", user._PetMenu._CurrentPet);
        Assert.Equal(2, user._WeaponMenu.currentWeaponSkin);

        ManagerMainScene main = null;
        // A new main scene with its own menus; after one step it shows the menu without the login
        // and shares one PetMenu with DataUser.
        EngineHost.Build(() =>
        {
            main = new GameObject("ManagerMainScene").AddComponent<ManagerMainScene>();
            (main._CharacterMenu, main._PetMenu, main._WeaponMenu) = Menus();
            main.Login = new GameObject("Login");
            main.Menu = new GameObject("Menu");
            main.Menu.SetActive(false);
        });
        EngineHost.Step();
        Assert.False(main.Login.activeSelf);
        Assert.True(main.Menu.activeSelf);
        Assert.Same(main._PetMenu, user._PetMenu);
        Assert.Equal("Tierra", main._PetMenu._CurrentPet);
    }

    [Fact]
    public void SavedAndUnregisteredEmails()
    {
        DatabaseManager database = Account();
        database.inputCorreoUser.text = "Ana.Ruiz@Mail.com";
        database.SaveUser();
        Until(() => Get("/ana4ruiz1mail4com.json") != "null");

        database.inputCorreoUser.text = "nobody@mail.com";
        // For an email with no stored record, the status reads UNREGISTERED USER, isLogin stays
        // false and the form stays up.
        database.LoginWithCorreo();
        Until(() => database.logins[2].activeSelf);
        Assert.Equal("UNREGISTERED USER", Status(database));
        Assert.False(database.isLogin);
        Assert.True(database.logins[0].activeSelf);

        database.inputCorreoUser.text = "Ana.Ruiz@Mail.com";
        // The same DatabaseManager then logs in with the saved email, so a failed attempt leaves
        // it able to try again.
        database.LoginWithCorreo();
        Until(() => database.isLogin);
        Assert.Equal("LOADING...", Status(database));
    }

    [Fact]
    public void ScoreProfile()
    {
        PlayerScore score = null;
        EngineHost.Build(() =>
        {
            score = new GameObject("PlayerScore").AddComponent<PlayerScore>();
            score.scoreText = new GameObject("Score").AddComponent<Text>();
            score.nameText = new GameObject("Name").AddComponent<InputField>();
        });
        EngineHost.Step();
        // PlayerScore sets a static score from 10 to 100 on start and shows it as "Score N".
        Assert.InRange(PlayerScore.playerScore, 10, 100);
        Assert.Equal("Score " + PlayerScore.playerScore, score.scoreText.text);

        score.nameText.text = "River Song";
        // OnSubmit stores the profile under the typed name, URL-escaped, so "River Song" is kept
        // at /River%20Song.json; the NickName read back is "River".
        score.OnSubmit();
        Until(() => Get("/River%20Song.json") != "null");
        score.RetrieveFromDataBaseComplete();
        Until(() => score.existUser);
        Assert.Equal("River", score.services.data.NickName);
        string saved = Path.Combine(Application.dataPath, "Resources", "DataUser.json");
        // SaveData writes DataUser.json under Resources in Application.dataPath, so the folder
        // must exist first; the file is deleted after the check.
        Directory.CreateDirectory(Path.GetDirectoryName(saved));
        score.SaveData();
        Assert.Equal("River", JsonUtility.FromJson<Services<Data>>(File.ReadAllText(saved)).data.NickName);
        File.Delete(saved);

        // A score record stored under the name, as the score service keeps it.
        RestClient.Put("https://score-data.example/River%20Song.json", new User { userName = "River Song", userScore = 7 });
        // The local store answers the Put under the same path, as this check shows.
        Until(() => Get("/River%20Song.json").Contains("\"userScore\":7"));
        // OnGetScore reads the score record and shows its userScore, 7, in place of the random
        // start score.
        score.OnGetScore();
        Until(() => score.existUser);
        Assert.Equal("Score 7", score.scoreText.text);
    }
}
