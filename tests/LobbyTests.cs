/*
 * Drives the demo menu's connection, character and pet selection, matchmaking and main menu
 * through its components and PhotonHost. PhotonHost lets a test add or remove other players and
 * rooms and make one authentication fail. Each test loads the menu with a player name, an address
 * and the owned item ids. It then steps frames or seconds and asserts on views, room state and the
 * requested scene.
 */
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LobbyTests : DemoMenuTest
{
    /// <summary>
    /// The room status message: the search text, then the players count out of the seats.
    /// </summary>
    private string Waiting => matchmaking._PlayersInRoomMessageText.text;

    // DemoMenu connects from its first frame: on the master server the next, in the lobby the one after.
    private void InLobby(params int[] owned)
    {
        // The name is padded with spaces. The Photon nickname gets it trimmed, while the welcome
        // text keeps the spaces.
        LoadDemoMenu(" Ana ", "ADDR", owned);
        EngineHost.Step(3);
    }

    /// <summary>
    /// Whether the character selection theme is playing.
    /// </summary>
    private bool Music => AudioManager.instance.sounds.First(s => s.name == "CharacterSelectionTheme").source.isPlaying;

    /// <summary>
    /// Selects the first character before searching; versus picks the versus room mode instead of
    /// the boss fight.
    /// </summary>
    private void Search(bool versus)
    {
        characters.SelectCharacter(0);
        matchmaking.CreateOrJoinRoom(versus);
    }

    /// <summary>
    /// The game mode is also listed among the lobby properties, so rooms in the lobby expose their
    /// mode when matched.
    /// </summary>
    private static RoomOptions Mode(string mode, int seats) => new RoomOptions
    {
        MaxPlayers = seats,
        CustomRoomProperties = new Hashtable { { PhotonCreateOrJoinRoom.GAME_MODE_PROP_KEY, mode } },
        CustomRoomPropertiesForLobby = new[] { PhotonCreateOrJoinRoom.GAME_MODE_PROP_KEY }
    };

    private static PhotonConnectToServer ConnectToServer()
    {
        PhotonConnectToServer server = null;
        EngineHost.Build(() =>
        {
            server = Add<PhotonConnectToServer>("ConnectToServer");
            server._CurrentPlayerName = Add<TextMeshProUGUI>("Welcome");
            server._SetupView = Go("Setup", null, false);
            server._LoadingView = Go("Loading");
            server._LoginView = new[] { Go("Login") };
        });
        return server;
    }

    [Fact]
    public void ConnectToPhoton()
    {
        LoadDemoMenu(" Ana ", "ADDR");
        PhotonConnectToServer server = ConnectToServer();
        // One frame sets the nickname and the welcome text; two more connect and switch from the
        // login menu to the character menu.
        EngineHost.Step();
        Assert.Equal("Ana", PhotonNetwork.NickName);
        Assert.Equal("Welcome  <color=#F79319> Ana </color>", server._CurrentPlayerName.text);
        ui.loginMenuObject.SetActive(true);
        ui.characterMenuObject.SetActive(false);
        EngineHost.Step(2);
        Assert.True(PhotonNetwork.IsConnectedAndReady && ui.characterMenuObject.activeSelf && server._SetupView.activeSelf);
        Assert.False(ui.loginMenuObject.activeSelf || server._LoadingView.activeSelf || server._LoginView[0].activeSelf);

        ui.loginMenuObject.SetActive(true);
        // StartConnect on the menu's connect component hides the login menu at once.
        connect.StartConnect();
        Assert.False(ui.loginMenuObject.activeSelf);
    }

    [Fact]
    public void FailedCustomAuthenticationReconnectsFromMenuAndHidesLoading()
    {
        PhotonHost.FailNextAuthentication("token refused");
        LoadDemoMenu("Ana", "ADDR");
        PhotonConnectToServer server = ConnectToServer();
        server.StartConnect();
        // The loading view shows when connecting starts and hides after the failed frame; a retry
        // then connects within one second.
        Assert.True(server._LoadingView.activeSelf);
        EngineHost.Step();
        Assert.False(server._LoadingView.activeSelf);
        Assert.False(PhotonNetwork.IsConnectedAndReady);
        Assert.True(EngineHost.StepUntil(() => PhotonNetwork.IsConnectedAndReady && server._SetupView.activeSelf, 1f));
    }

    [Fact]
    public void CharacterSelection()
    {
        // Only character 1 is owned, so only its panel is interactable, and unowned characters
        // show gray icons.
        InLobby(CharacterIds[1]);
        Assert.Equal(new[] { false, true, false }, characters.characterPanels.Take(3).Select(p => p.GetComponent<Button>().interactable));
        Assert.Same(characters.characterGrayIcons[0], characters.characterIcons[0].sprite);
        Assert.False(characters.pveButton.gameObject.activeSelf || characters.infoPanel.activeSelf);
        // With an empty address the selection is ignored, and character 2 is ignored as unowned,
        // so no character is set.
        connection.myAddr = "";
        characters.SelectCharacter(1);
        connection.myAddr = "ADDR";
        characters.SelectCharacter(2);
        Assert.False(characters.characters[1].activeSelf || characters.characters[2].activeSelf || characters.pveButton.gameObject.activeSelf);
        Assert.True(string.IsNullOrEmpty(settings.GetPlayerCharacter()));

        characters.SelectCharacter(1);
        Assert.True(characters.characters[1].activeSelf && characters.selectedPanels[1].activeSelf);
        Assert.False(characters.characters[0].activeSelf || characters.characterPanels[1].activeSelf);
        Assert.True(characters.pveButton.gameObject.activeSelf && characters.pvpButton.gameObject.activeSelf);
        // Character index 1 is stored as "Player_2".
        Assert.Equal("Player_2", settings.GetPlayerCharacter());
        characters.infoBtn.onClick.Invoke();
        Assert.True(characters.infoPanel.activeSelf);
        // The info button toggles the panel.
        characters.infoBtn.onClick.Invoke();
        Assert.False(characters.infoPanel.activeSelf);

        characters.ConfirmSelection();
        GameObject placed = Get<GameObject[]>(spawner, "selectedCharacters")[1];
        // Confirming places a clone of the chosen character at the spawn point with the same index
        // and opens the pet menu.
        Assert.Equal(("Player_2(Clone)", spawner.spawnPoints[1].position), (placed.name, placed.transform.position));
        Assert.True(ui.inugiMenuObject.activeSelf && !ui.characterMenuObject.activeSelf && !cameras.inugiCam.activeSelf);
        cameras.GoToInugiSelection();
        Assert.True(cameras.inugiCam.activeSelf && cameras.inugiCam.CompareTag("MainCamera"));
        Assert.False(cameras.mainCam.activeSelf);
    }

    [Fact]
    public void PetSelection()
    {
        InLobby(CharacterIds[0], PetIds[2], PetIds[4], BlazeSkinIds[1]);
        // Pet selection is checked with another player, Bob, in the room.
        Search(false);
        Assert.True(EngineHost.StepUntil(() => PhotonNetwork.InRoom, 1f));
        PhotonHost.Join("Bob");
        EngineHost.Step();

        characters.ConfirmSelection();
        // Only the owned pets 2 and 4 and blaze skin 1 are interactable.
        Assert.Equal(new[] { false, false, true, false, true }, pets.characterButtons.Select(b => b.interactable));
        Assert.Equal(new[] { false, true }, pets.blazeSkinButtons.Select(b => b.interactable));
        Assert.Same(pets.inugiGrayIcons[0], pets.inugiImages[0].sprite);
        Assert.Same(pets.blazeGrayIcons[0].texture, pets.blazeImage[0].texture);
        Assert.True(pets.characterModels[2].activeSelf);
        // The first owned pet, index 2, is preselected as "Lobo".
        Assert.Equal("Lobo", settings.GetPlayerPet());

        pets.SelectCharacter(4);
        Assert.True(pets.characterModels[4].activeSelf && pets.inugiSkill.gameObject.activeSelf);
        Assert.False(pets.characterModels[2].activeSelf);
        Assert.Equal(("Pet 4", "About pet 4"), (pets.inugiName.text, pets.inugiInfo.text));
        Assert.Same(pets.inugiSkillImage[4], pets.inugiSkill.sprite);
        Assert.Same(pets.playerDataPet[4].skinsMaterials[0].materialSkin[0],
            pets.characterModels[4].GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials[0]);
        // Picking pet 4 stores "Pokecat" with skin 0 and applies that skin's first material to the
        // model.
        Assert.Equal(("Pokecat", 0), (settings.GetPlayerPet(), settings.GetPlayerPetSkin()));
        EngineHost.Step();
        // This client's own pick reaches its slot one frame later.
        Assert.Same(pets.inugiIcons[4], pets.selectedCharacterImages[0].sprite);
        Assert.Equal(Color.white, pets.selectedCharacterImages[0].color);
        // Bob's pick, as his buffered RPC reaches this client: a pet this wallet lacks shows with its icon.
        UnityEngine.Object.FindObjectOfType<InRoomPhotonListener>().GetComponent<PhotonView>().RPC("SetupActionRPC", RpcTarget.All, "Bob", 0);
        EngineHost.Step();
        Assert.Same(pets.inugiIcons[0], pets.selectedCharacterImages[1].sprite);

        // Pet 0 is not owned, so selecting it leaves pet 4 shown.
        pets.SelectCharacter(0);
        Assert.True(pets.characterModels[4].activeSelf);
    }

    [Fact]
    public void Matchmaking()
    {
        // Registers an empty Boss scene so the final scene request can be observed.
        EngineHost.RegisterScene("Boss", () => { });
        InLobby(CharacterIds[0]);
        Search(false);
        Assert.Equal("Searching for match...", Waiting);
        Assert.False(characters.pvpButton.gameObject.activeSelf);
        Assert.True(EngineHost.StepUntil(() => PhotonNetwork.InRoom, 1f));
        Assert.Equal(MatchTypes.BossFight, settings._MatchType);
        // No open room exists, so this client creates a four-seat boss room and is master.
        Assert.True(PhotonNetwork.CurrentRoom.MaxPlayers == 4 && PhotonNetwork.IsMasterClient);
        Assert.Equal("Waiting for players... 1/4", Waiting);

        PhotonHost.Join("Bob");
        EngineHost.Step();
        Assert.Equal("Waiting for players... 2/4", Waiting);
        // Six name slots; the empty ones show "".
        Assert.Equal(new[] { "Ana", "Bob", "", "", "", "" }, pets.playerNames.Select(t => t.text));
        PhotonHost.Join("Cy");
        PhotonHost.Join("Dee");
        EngineHost.Step();
        // With four players the room closes, the status message hides, the pet menu opens and a
        // 30-second countdown starts.
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen || matchmaking._PlayersInRoomMessage.activeSelf);
        Assert.True(ui.inugiMenuObject.activeSelf);
        Assert.Equal("30", matchmaking._CountDownText.text);

        EngineHost.StepSeconds(30.1f);
        Assert.Equal("0", matchmaking._CountDownText.text);
        Assert.True(matchmaking.loader.activeSelf && matchmaking._LoadingView.activeSelf);
        Assert.False(Music);
        // After the countdown the loader shows and the music stops; the Boss scene is requested
        // within 4.1 seconds.
        Assert.True(EngineHost.StepUntil(() => EngineHost.RequestedScene == "Boss", 4.1f));
    }

    [Fact]
    public void VersusJoinsAnOpenRoomOfItsModeAndTheMasterEndsTheWait()
    {
        EngineHost.RegisterScene("Versus", () => { });
        // Two open rooms of different modes exist; a versus search joins only the six-seat
        // VersusRoom.
        PhotonHost.Join("Cy", "BossRoom", Mode("BossFight", 4));
        Player bob = PhotonHost.Join("Bob", "VersusRoom", Mode("Versus", 6));
        InLobby(CharacterIds[0]);
        Search(true);
        Assert.True(EngineHost.StepUntil(() => PhotonNetwork.InRoom, 1f));
        Assert.Equal("VersusRoom", PhotonNetwork.CurrentRoom.Name);
        Assert.False(characters.pveButton.gameObject.activeSelf || PhotonNetwork.IsMasterClient);
        Assert.Equal("Waiting for players... 2/6", Waiting);
        Assert.Equal(new[] { "Ana", "Bob" }, matchmaking._CurrentPlayersInRoom);

        // As a non-master, 31 seconds of waiting change nothing.
        EngineHost.StepSeconds(31f);
        Assert.False(ui.inugiMenuObject.activeSelf);
        PhotonHost.Leave(bob);
        EngineHost.Step();
        // When Bob leaves, this client becomes master, the wait ends within 1.1 seconds and the
        // room closes.
        Assert.True(PhotonNetwork.IsMasterClient);
        Assert.Equal("Waiting for players... 1/6", Waiting);
        Assert.True(EngineHost.StepUntil(() => ui.inugiMenuObject.activeSelf, 1.1f));
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        // The Versus scene is then requested within 34.1 seconds.
        Assert.True(EngineHost.StepUntil(() => EngineHost.RequestedScene == "Versus", 34.1f));
    }

    [Fact]
    public void SearchFailuresHideTheViewsAndDisconnectQLeavesOnALaterFrame()
    {
        // Three players fill three of the four seats in "Full".
        PhotonHost.Join("Bob", "Full", Mode("BossFight", 4));
        PhotonHost.Join("Cy", "Full");
        PhotonHost.Join("Dee", "Full");
        InLobby(CharacterIds[0]);
        matchmaking._LoadingView.SetActive(true);
        Search(false);
        EngineHost.Step();
        // Eve takes the last seat before this client's join arrives, so the join fails and both
        // views hide.
        PhotonHost.Join("Eve", "Full");
        EngineHost.Step();
        Assert.False(PhotonNetwork.InRoom || matchmaking._PlayersInRoomMessage.activeSelf || matchmaking._LoadingView.activeSelf);

        // A room named after this device already exists, so the versus search, which finds no
        // versus room to join, fails and hides the views.
        PhotonHost.Join("Fay", SystemInfo.deviceUniqueIdentifier, Mode("BossFight", 4));
        Room mine = PhotonHost.Rooms[SystemInfo.deviceUniqueIdentifier];
        matchmaking._LoadingView.SetActive(true);
        Search(true);
        EngineHost.Step(2);
        Assert.False(PhotonNetwork.InRoom || matchmaking._PlayersInRoomMessage.activeSelf || matchmaking._LoadingView.activeSelf);
        // That room keeps its single player.
        Assert.Equal(1, mine.PlayerCount);

        // A boss search now joins that existing boss room as the second player.
        Search(false);
        Assert.True(EngineHost.StepUntil(() => PhotonNetwork.InRoom, 1f));
        InRoomPhotonListener listener = Object.FindObjectOfType<InRoomPhotonListener>();
        matchmaking.DisconnectQ();
        // DisconnectQ does not leave at once; the room is left on the next frame, and the listener
        // is destroyed.
        Assert.Equal(2, PhotonNetwork.CurrentRoom.PlayerCount);
        EngineHost.Step();
        Assert.False(PhotonNetwork.InRoom || matchmaking._PlayersInRoomMessage.activeSelf);
        Assert.True(listener == null && mine.PlayerCount == 1);
        // After leaving, no countdown opens the pet menu and the client stays connected.
        EngineHost.StepSeconds(31f);
        Assert.False(ui.inugiMenuObject.activeSelf);
        Assert.True(PhotonNetwork.IsConnectedAndReady);
    }

    [Fact]
    public void MainMenu()
    {
        InLobby(CharacterIds[0]);
        GameObject[] panels = Enumerable.Range(0, 3).Select(i => menu.transform.GetChild(i).gameObject).ToArray();
        Assert.Equal(new[] { true, false, false }, panels.Select(p => p.activeSelf));
        // Three calls end on the third panel and set the "isActive" animator flag;
        // BackToFirstPanel returns to panel one and clears the flag.
        for (int i = 0; i < 3; i++) menu.ContinueToNextPanel();
        Assert.Equal(new[] { false, false, true }, panels.Select(p => p.activeSelf));
        Assert.True(menu.anim.GetBool("isActive"));
        menu.BackToFirstPanel();
        Assert.Equal(new[] { true, false, false }, panels.Select(p => p.activeSelf));
        Assert.False(menu.anim.GetBool("isActive"));

        // Log out and quit share one confirmation panel; each cancel hides the panel and its
        // section.
        menu.logOutAndQuit.onClick.Invoke();
        Assert.True(menu.panelLogOutAndQuit.activeSelf && menu.logOut.activeSelf);
        menu.cancelLogOut.onClick.Invoke();
        Assert.False(menu.panelLogOutAndQuit.activeSelf || menu.logOut.activeSelf);
        menu.quitGame.onClick.Invoke();
        Assert.True(menu.panelLogOutAndQuit.activeSelf && menu.leaveGame.activeSelf);
        menu.cancelLeave.onClick.Invoke();
        Assert.False(menu.panelLogOutAndQuit.activeSelf || menu.leaveGame.activeSelf);
        Assert.Equal("ADDR", menu.myAddrText.text);

        menu.GoToWebPage();
        menu.GoToTwitter();
        menu.GoToVideo();
        // The three links open three different URLs.
        Assert.Equal(3, EngineHost.OpenedUrls.Distinct().Count());

        Search(false);
        Assert.True(EngineHost.StepUntil(() => PhotonNetwork.InRoom, 1f));
        Player bob = PhotonHost.Join("Bob");
        // Quitting leaves the room, disconnects and destroys the listener, and Bob becomes master
        // of the room.
        Application.Quit();
        EngineHost.Step();
        Assert.False(PhotonNetwork.InRoom || PhotonNetwork.IsConnectedAndReady);
        Assert.Null(Object.FindObjectOfType<InRoomPhotonListener>());
        Assert.Equal(bob.ActorNumber, PhotonHost.Rooms[SystemInfo.deviceUniqueIdentifier].MasterClientId);

        // Going to the gacha stops the character selection theme and requests the Gacha scene.
        menu.GoToGacha();
        Assert.False(Music);
        Assert.Equal("Gacha", EngineHost.RequestedScene);
    }
}
