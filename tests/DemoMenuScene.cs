// The DemoMenu scene as its scene file holds it, built with the game's classes after the login scene's objects that
// live on (LocalData, AudioManager, Connection) with a logged-in player. Tests of the lobby and menus derive from it.
using System;
using System.Linq;
using Assets.Scripts.UI.Demo.Connection;
using Photon.Pun;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public abstract class DemoMenuTest : EngineTest
{
    /// <summary>
    /// Asset ids handed to the selection components: six characters, five pets and two Blaze skins,
    /// matching the counts of panels and buttons built below; tests pass subsets of them as owned
    /// ids.
    /// </summary>
    public static readonly int[] CharacterIds = { 1173074082, 1173184902, 1173077569, 1173188079, 1173059803, 1212747879 };
    public static readonly int[] PetIds = { 1166579975, 1166502923, 1166590241, 1166485390, 1166518213 };
    public static readonly int[] BlazeSkinIds = { 1177523610, 1177533295 };

    /// <summary>
    /// Per-test handles to the login scene's objects that live on into DemoMenu.
    /// </summary>
    protected Connection connection;
    protected MatchSettings settings;
    /// <summary>
    /// These are static because the static Build fills them, so they point at the most recently
    /// built DemoMenu and every test shares them.
    /// </summary>
    protected static DemoUIManager ui;
    protected static PhotonConnectFromMenu connect;
    protected static CharacterSelection characters;
    protected static CreatePlayerInGame spawner;
    protected static CameraToInugiSelection cameras;
    protected static InugiSelection pets;
    protected static PhotonCreateOrJoinRoom matchmaking;
    protected static ManagerDemoMenu menu;

    /// <summary>Logs in <paramref name="nickname"/> with a wallet whose validated asset ids are <paramref name="owned"/>,
    /// registers the room prefab and loads DemoMenu (its scripts start on the first step).</summary>
    protected void LoadDemoMenu(string nickname, string address, params int[] owned)
    {
        // The login scene comes first so that LocalData, AudioManager and Connection exist; the
        // address and owned ids go onto Connection's singleton before DemoMenu's scripts start.
        EngineHost.Build(LoginScene.Build);
        connection = Connection.instance;
        connection.myAddr = address;
        connection.validatedIDs.AddRange(owned);
        settings = UnityEngine.Object.FindObjectOfType<MatchSettings>();
        // The nickname goes on ServerManager's current user, and the address is also kept in
        // PlayerPrefs under MyAddress.
        UnityEngine.Object.FindObjectOfType<ServerManager>().CurrentUser.nickname = nickname;
        PlayerPrefs.SetString("MyAddress", address);
        // The room prefab's InRoomPhotonListener has its _View field set to the prefab's own
        // PhotonView.
        EngineHost.RegisterPrefab("InRoomPrefab", () =>
        {
            GameObject go = new GameObject();
            Set(go.AddComponent<InRoomPhotonListener>(), "_View", go.AddComponent<PhotonView>());
            return go;
        });
        EngineHost.RegisterScene("DemoMenu", Build);
        EngineHost.LoadScene("DemoMenu");
        AudioManager.instance.Play("CharacterSelectionTheme");
    }

    /// <summary>The DemoMenu scene's objects; the test's fields point at them.</summary>
    internal static void Build()
    {
        // The UI manager holds the four top menus; only the pet menu starts inactive.
        ui = Add<DemoUIManager>("UI");
        ui.characterMenuObject = Go("CharacterMenu", ui);
        ui.inugiMenuObject = Go("InugiMenu", ui, false);
        ui.loginMenuObject = Go("LoginMenu", ui);
        ui.loadingUIObject = Go("Loading", ui);

        connect = Add<PhotonConnectFromMenu>("Photon");
        connect.gameObject.AddComponent<PhotonFixer>();
        // Set assigns the named field; several components get the UI manager this way as their
        // manager.
        Set(connect, "manager", ui);

        spawner = Add<CreatePlayerInGame>("Spawner");
        spawner.spawnPoints = Many(6, i => Go("Spawn" + i, spawner).transform);
        // Six spawn points under the spawner; only the second one is moved, to (1, 1, 1).
        // selectedCharacters starts as six empty slots.
        spawner.spawnPoints[1].position = Vector3.one;
        Set(spawner, "selectedCharacters", new GameObject[6]);

        characters = ui.characterMenuObject.AddComponent<CharacterSelection>();
        Set(characters, "manager", ui);
        characters.characterPanels = Many(6, i => Add<Button>("CharacterPanel" + i, characters).gameObject);
        // Each character panel is a Button whose object also carries its icon Image; the grey
        // icons, selection markers and Player_1 to Player_6 models follow the same six-slot order.
        characters.characterIcons = characters.characterPanels.Select(p => p.AddComponent<Image>()).ToArray();
        characters.characterGrayIcons = Many(6, i => Icon("CharacterGray" + i));
        characters.selectedPanels = Many(6, i => Go("Selected" + i, characters));
        characters.characters = Many(6, i => Go("Player_" + (i + 1)));
        characters.characterAssetIDs = CharacterIds;
        characters.infoBtn = Add<Button>("Info", characters);
        characters.infoPanel = Go("InfoPanel", characters);
        characters.pveButton = Add<Button>("PvE", characters);
        characters.pvpButton = Add<Button>("PvP", characters);
        characters.createPlayer = spawner;

        cameras = Add<CameraToInugiSelection>("Cameras");
        Set(cameras, "manager", ui);
        cameras.mainCam = Go("Main Camera", cameras);
        // The main camera carries the MainCamera tag and sits beside a separate pet camera.
        cameras.mainCam.tag = "MainCamera";
        cameras.inugiCam = Go("InugiCamera", cameras);

        pets = ui.inugiMenuObject.AddComponent<InugiSelection>();
        pets.characterModels = Many(5, i => Go("Pet" + i));
        pets.characterButtons = Many(5, i => Add<Button>("PetButton" + i, pets));
        pets.inugiImages = pets.characterButtons.Select(b => b.gameObject.AddComponent<Image>()).ToArray();
        pets.inugiIcons = Many(5, i => Icon("Pet" + i));
        pets.inugiGrayIcons = Many(5, i => Icon("PetGray" + i));
        pets.inugiSkillImage = Many(5, i => Icon("Skill" + i));
        pets.characterNames = Many(5, i => "Pet " + i);
        pets.characterInfo = Many(5, i => "About pet " + i);
        // Each pet's data has one skin set with one material. The factory also adds a
        // SkinnedMeshRenderer under the matching pet model, so characterModels must be built
        // before this runs.
        pets.playerDataPet = Many(5, i =>
        {
            PlayerDataPet data = ScriptableObject.CreateInstance<PlayerDataPet>();
            data.skinsMaterials = new[] { new SkinsMaterials { materialSkin = new[] { new Material(Shader.Find("Skin" + i)) } } };
            Add<SkinnedMeshRenderer>("Mesh", pets.characterModels[i]);
            return data;
        });
        pets.blazeSkinButtons = Many(2, i => Add<Button>("BlazeSkin" + i, pets));
        // The Blaze skin buttons show a RawImage rather than an Image.
        pets.blazeImage = pets.blazeSkinButtons.Select(b => b.gameObject.AddComponent<RawImage>()).ToArray();
        pets.blazeIcons = Many(2, i => Icon("Blaze" + i));
        pets.blazeGrayIcons = Many(2, i => Icon("BlazeGray" + i));
        pets.blazeSkinsAssetsIDs = BlazeSkinIds;
        pets.inugisAssetsIDs = PetIds;
        // Six slot images and names, one per player slot.
        pets.selectedCharacterImages = Many(6, i => Add<Image>("Slot" + i, pets));
        pets.playerNames = Many(6, i => Add<Text>("SlotName" + i, pets));
        pets.inugiSkill = Add<Image>("Skill", pets);
        pets.inugiName = Add<Text>("PetName", pets);
        pets.inugiInfo = Add<TextMeshProUGUI>("PetInfo", pets);

        matchmaking = Add<PhotonCreateOrJoinRoom>("Matchmaking");
        matchmaking._PlayersInRoomMessage = Go("Waiting", matchmaking, false);
        matchmaking._PlayersInRoomMessageText = Add<TextMeshProUGUI>("WaitingText", matchmaking._PlayersInRoomMessage);
        matchmaking._CountDownText = Add<TextMeshProUGUI>("CountDown", matchmaking);
        matchmaking._LoadingView = Go("LoadingView", matchmaking, false);
        matchmaking._CameraToInugiSelection = cameras;
        matchmaking.loader = Go("Loader", matchmaking, false);
        // The level loader and its Animator transition sit on the inactive Loader object.
        matchmaking.cargador = matchmaking.loader.AddComponent<LevelLoader>();
        matchmaking.cargador.transition = matchmaking.loader.AddComponent<Animator>();
        matchmaking.selection = characters;
        matchmaking.inugiSelection = pets;
        // Pet selection and matchmaking refer to each other, and matchmaking also refers to the
        // character selection and the cameras.
        pets.photonCreateOrJoinRoom = matchmaking;

        menu = Add<ManagerDemoMenu>("MainMenu");
        // Three empty child panels under the main menu.
        for (int i = 0; i < 3; i++) Go("Panel" + i, menu);
        menu.anim = Add<Animator>("MenuAnimator");
        menu.logOutAndQuit = Add<Button>("LogOutAndQuit");
        menu.quitGame = Add<Button>("QuitGame");
        menu.cancelLeave = Add<Button>("CancelLeave");
        menu.cancelLogOut = Add<Button>("CancelLogOut");
        // The leave and log-out prompts are children of one panel.
        menu.panelLogOutAndQuit = Go("LogOutAndQuitPanel");
        menu.leaveGame = Go("LeaveGame", menu.panelLogOutAndQuit);
        menu.logOut = Go("LogOut", menu.panelLogOutAndQuit);
        menu.myAddrText = Add<Text>("Address");
    }

    /// <summary>
    /// Calls make for 0 to count - 1 in order, so Many(3, i =&gt; i * 2) gives 0, 2, 4.
    /// </summary>
    private static T[] Many<T>(int count, Func<int, T> make) => Enumerable.Range(0, count).Select(make).ToArray();

    /// <summary>
    /// A named 1 by 1 sprite on a new texture, so a test can tell by name which icon an image
    /// shows.
    /// </summary>
    private static Sprite Icon(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        sprite.name = name;
        return sprite;
    }
}
