/*
 * Drives the login flow and the wallet-asset checks against an HTTP server that is started for
 * each test. ServicesTest starts that server, points the SERVICES_URL and WALLET_ADDRESS
 * environment variables at it and clears them again in Dispose. It also offers helpers that post
 * to the server's routes and that step engine frames until a condition holds. LoginTests loads the
 * login scene through EngineHost and seeds the server with Post or Send, either before or after
 * the load. It then invokes button handlers directly and uses Until to wait for the asynchronous
 * replies before asserting on scene objects, PlayerPrefs, Photon state and the engine log.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using Assets.Scripts.UI.Demo.Connection;
using Cysharp.Threading.Tasks;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WalletConnectUnity.Core;
using WebServices;
using Xunit;

// Tests that talk to the stand-in services: started in-process for each test, the origins pointed at them.
public abstract class ServicesTest : EngineTest, IDisposable
{
    /// <summary>
    /// Wallet is the address every test logs in with. Form is the content type used when posting to
    /// createplayer.php; every other route gets JSON through Post's default.
    /// </summary>
    protected const string Wallet = "PLAYERWALLET", Form = "application/x-www-form-urlencoded";
    /// <summary>
    /// Asset id used in WalletAssets, whose validatedIDs assertion casts it to int. It is below
    /// 2147483648, so the cast keeps the value.
    /// </summary>
    protected const ulong Coin = 1229820904;
    /// <summary>
    /// One client is shared by every test. Each request carries the full base URL of the current
    /// test's server, so no BaseAddress is needed.
    /// </summary>
    private static readonly HttpClient http = new HttpClient();
    /// <summary>
    /// As a field initializer this runs before the constructor body, so BaseUrl is ready when the
    /// constructor copies it into the environment.
    /// </summary>
    protected readonly Server services = Server.Start();

    protected ServicesTest()
    {
        // These are process-wide settings. PlayerRegistration clears SERVICES_URL to take the game
        // offline, which shows the game reads them while it runs.
        Environment.SetEnvironmentVariable("SERVICES_URL", services.BaseUrl);
        Environment.SetEnvironmentVariable("WALLET_ADDRESS", Wallet);
    }

    /// <summary>
    /// The class lists IDisposable itself, so a call through IDisposable maps to this method rather
    /// than the hidden base one. The variables are cleared and the server stopped before the base
    /// cleanup runs last.
    /// </summary>
    public new void Dispose()
    {
        Environment.SetEnvironmentVariable("SERVICES_URL", null);
        Environment.SetEnvironmentVariable("WALLET_ADDRESS", null);
        services.Dispose();
        base.Dispose();
    }

    /// <summary>Steps frames until done holds, waiting in real time (10 s at most) for the services' replies.</summary>
    protected static void Until(Func<bool> done)
    {
        // Wall-clock time is used rather than engine time, because the replies come from a server
        // running on its own threads.
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            // Fails the test once 10 real seconds pass with done still false, instead of looping
            // forever.
            Assert.True(clock.Elapsed.TotalSeconds < 10, "timed out");
            // Each round advances the engine one frame, then sleeps 1 ms so the server threads get
            // to run.
            EngineHost.Step();
            Thread.Sleep(1);
        }
    }

    /// <summary>Calls a route of the services directly, as another client of the backend would.</summary>
    protected void Post(string path, string body, string type = "application/json") =>
        http.PostAsync(services.BaseUrl + path, new StringContent(body, Encoding.UTF8, type)).Result.EnsureSuccessStatusCode();

    /// <summary>
    /// Blocks on Result, so a failing request surfaces as an AggregateException; MatchTests.Gmmr
    /// catches exactly that while it polls.
    /// </summary>
    protected string Get(string path) => http.GetStringAsync(services.BaseUrl + path).Result;

    /// <summary>
    /// Builds the JSON with doubled braces in the interpolated string. For example,
    /// Send("asset_txn", "SPENT", 1, 3001) posts {"amount":1,"asset_id":3001,"address":"SPENT"} to
    /// /asset_txn. The address is inserted unescaped. Calls to transfer_gmmr and revoke_gmmr leave
    /// asset at 0.
    /// </summary>
    protected void Send(string route, string address, ulong amount, ulong asset = 0) =>
        Post("/" + route, $"{{\"amount\":{amount},\"asset_id\":{asset},\"address\":\"{address}\"}}");
}

/// <summary>
/// Every test gets a fresh server, so whatever the server holds when the scene loads comes only
/// from the Post and Send calls made before LoadLogin.
/// </summary>
public class LoginTests : ServicesTest
{
    private static Connection LoadLogin()
    {
        // The builder must be registered before the load so that EngineHost can construct the
        // scene by name.
        EngineHost.RegisterScene(LoginScene.Name, LoginScene.Build);
        EngineHost.LoadScene(LoginScene.Name);
        // Returns Connection.instance as it stands right after the load. LoginSceneBoots checks
        // that after one step it is the Connection found in the scene.
        return Connection.instance;
    }

    /// <summary>
    /// Approval is judged only by the session's Namespaces being set. WalletDisconnect expects
    /// DisconnectWC to clear them again.
    /// </summary>
    private static bool Approved() => WalletConnect.Instance.ActiveSession.Namespaces != null;

    /// <summary>
    /// FindObjectOfType searches afresh on each call, so these helpers keep working across scene
    /// loads and resets.
    /// </summary>
    private static ServerManager Server() => UnityEngine.Object.FindObjectOfType<ServerManager>();

    private static MatchSettings Settings() => UnityEngine.Object.FindObjectOfType<MatchSettings>();

    private static ulong Balance(Connection connection)
    {
        // GetCoinBalance is awaitable. Its awaiter is polled through Until so engine frames keep
        // running while the reply arrives, and GetResult is called only once the awaiter has
        // completed.
        var balance = connection.GetCoinBalance().GetAwaiter();
        Until(() => balance.IsCompleted);
        return balance.GetResult();
    }

    [Fact]
    public void LoginSceneBoots()
    {
        LoadLogin();
        // One frame lets the scene's scripts start before the singleton and the music are
        // inspected.
        EngineHost.Step();

        Assert.Same(UnityEngine.Object.FindObjectOfType<Connection>(), Connection.instance);
        AudioManager audio = AudioManager.instance;
        // At boot only the login theme plays, and the character-selection theme must be silent.
        Assert.True(Array.Find(audio.sounds, s => s.name == "LoginTheme").source.isPlaying);
        Assert.False(Array.Find(audio.sounds, s => s.name == "CharacterSelectionTheme").source.isPlaying);
    }

    [Fact]
    public void WalletLogin()
    {
        // Seeds a player for Wallet first. The login therefore finds a known user, and the asserts
        // below expect the login section hidden and CurrentUser filled instead of a register
        // prompt.
        Post("/src/createplayer.php", "address=" + Wallet + "&nickname=" + Wallet, Form);
        Connection connection = LoadLogin();
        // Both the wallet approval and the visible Continue button arrive asynchronously, so the
        // test waits for both together.
        Until(() => Approved() && connection.btnContinue.gameObject.activeSelf);
        // The client shows version 1.0, and with the server's default version no warning is shown.
        Assert.Equal("V: 1.0", connection.versionText.text);
        Assert.False(connection.wrongVersionText.gameObject.activeSelf);

        // The Continue handler is invoked directly. The asserts that follow cover the stored
        // address, the requested DemoMenu scene, the music switch and the Photon nickname.
        connection.btnContinue.onClick.Invoke();
        Assert.Equal(Wallet, PlayerPrefs.GetString("MyAddress"));
        Assert.Equal("DemoMenu", EngineHost.RequestedScene);
        // CurrentUser is filled from a server reply, so the test waits for it rather than checking
        // right after the click.
        Until(() => Settings().CurrentUser.address == Wallet);
        // ServerManager and MatchSettings are expected to share the same user object, not copies
        // of it.
        Assert.Same(Server().CurrentUser, Settings().CurrentUser);
        Assert.True(Array.Find(AudioManager.instance.sounds, s => s.name == "CharacterSelectionTheme").source.isPlaying);
        Assert.False(Array.Find(AudioManager.instance.sounds, s => s.name == "LoginTheme").source.isPlaying);
        Assert.False(Server().LoginSection[0].activeSelf);
        Assert.Equal(Wallet, PhotonNetwork.NickName);

        // Clearing CurrentUser and pressing Connect checks that the connect button loads the same
        // wallet's user again on its own.
        Settings().CurrentUser = null;
        connection.btnConnect.onClick.Invoke();
        Until(() => Settings().CurrentUser != null);
        Assert.Equal(Wallet, Settings().CurrentUser.address);
    }

    [Fact]
    public void WrongVersionAndFailingIndexer()
    {
        // The server now reports 0.9 while the client shows 1.0. The mismatch shows the warning
        // and hides Continue.
        services.Version = "0.9";
        Connection connection = LoadLogin();
        // Continue is forced visible first, so the assertion below proves that the version check
        // hides it.
        connection.btnContinue.gameObject.SetActive(true);
        Until(() => connection.versionText.text == "V: 1.0");
        Assert.True(connection.wrongVersionText.gameObject.activeSelf);
        Assert.False(connection.btnContinue.gameObject.activeSelf);
        // Three more frames still leave the wallet session unapproved after the mismatch.
        EngineHost.Step(3);
        Assert.False(Approved());

        // After the reset the server is stopped before the scene loads again. The indexer check
        // then meets a refused connection and reports the message asserted below.
        EngineHost.Reset();
        services.Dispose();
        connection = LoadLogin();
        string reported = null;
        // The listener is attached before any frame is stepped, so it catches the first report.
        connection.onCheckIndexerStatus.AddListener(status => reported = status);
        Until(() => reported != null);
        Assert.Equal("Indexer not working: Cannot connect to destination host", reported);
    }

    [Fact]
    public void PlayerRegistration()
    {
        // DemoMenu is registered here, unlike in WalletLogin, so the Continue click really builds
        // that scene and it becomes the active one.
        EngineHost.RegisterScene("DemoMenu", DemoMenuTest.Build);
        Connection connection = LoadLogin();
        ServerManager server = Server();
        // No player was seeded for Wallet, so after Continue the register section is expected
        // instead of a login.
        Until(() => Approved() && connection.btnContinue.gameObject.activeSelf);
        connection.btnContinue.onClick.Invoke();
        Until(() => server.RegisterSection[0].activeSelf && PhotonNetwork.IsConnectedAndReady);
        Assert.Equal("DemoMenu", SceneManager.GetActiveScene().name);
        Assert.False(server.LoginSection[0].activeSelf);

        Button register = server.RegisterSection[0].GetComponentInChildren<Button>();
        // A nickname with surrounding spaces is refused before any request is made, since the
        // loading section never opens.
        server._InputNickname.text = " Riv ";
        register.onClick.Invoke();
        Assert.False(server.LoadingSection.activeSelf);
        server._InputNickname.text = "River";
        // No network: the loading closes on the register section.
        Environment.SetEnvironmentVariable("SERVICES_URL", null);
        // Without SERVICES_URL the request cannot reach the server. The variable is put back right
        // after, so the third click goes through.
        register.onClick.Invoke();
        Until(() => !server.LoadingSection.activeSelf && server.RegisterSection[0].activeSelf);
        Environment.SetEnvironmentVariable("SERVICES_URL", services.BaseUrl);
        // A successful attempt shows the loading section at once and hides it when the reply
        // lands.
        register.onClick.Invoke();
        Assert.True(server.LoadingSection.activeSelf);
        Until(() => !server.LoadingSection.activeSelf);
        Assert.Equal(Wallet, Settings().CurrentUser.address);
        // A non-empty _id shows that the server created the player.
        Assert.NotEmpty(Settings().CurrentUser._id);
        Assert.False(server.RegisterSection[0].activeSelf);
        Assert.Equal(Wallet, PhotonNetwork.NickName);
        DemoUIManager shown = server._PhotonConnectToServer.GetComponent<DemoUIManager>();
        // After registering, the character menu must be the only one of the three DemoUIManager
        // panels that is active.
        Assert.Equal((false, true, false), (shown.loginMenuObject.activeSelf, shown.characterMenuObject.activeSelf, shown.loadingUIObject.activeSelf));
        // This scans the whole engine log, so an exception in any earlier step also fails the
        // test.
        Assert.DoesNotContain(EngineHost.Log, line => line.Contains("Exception"));
    }

    [Fact]
    public void RegistrationRefusesKnownAddresses()
    {
        Post("/src/createplayer.php", "address=" + Wallet + "&nickname=" + Wallet, Form);
        LoadLogin();
        ServerManager server = Server();
        // SetAddress is called directly, bypassing the wallet session. The user loads because the
        // address was seeded above.
        server.SetAddress(Wallet);
        Until(() => Settings().CurrentUser.address == Wallet);
        string id = Settings().CurrentUser._id;

        server._InputNickname.text = "River";
        // Passing true finds the button even though the register section is inactive for a known
        // user.
        server.RegisterSection[0].GetComponentInChildren<Button>(true).onClick.Invoke();
        Assert.True(server.LoadingSection.activeSelf);
        Until(() => !server.LoadingSection.activeSelf);
        // An unchanged _id after the register attempt means no second player was created for the
        // same address.
        Assert.Equal(id, Settings().CurrentUser._id);
    }

    [Fact]
    public void WalletAssets()
    {
        // Coin is sent before 3001, yet the expected validatedIDs lists 3001 first, so the list
        // does not follow the order of sending.
        Send("asset_txn", Wallet, 25, Coin);
        Send("asset_txn", Wallet, 1, 3001);
        Connection connection = LoadLogin();
        connection.myAddr = Wallet;
        connection.VerifyWalletAssets();
        // The test waits only for the first entry, then checks the whole list right away.
        Until(() => connection.validatedIDs.Count > 0);
        Assert.Equal(new[] { 3001, (int)Coin }, connection.validatedIDs);
        // The coin balance is 25, the amount sent with asset Coin.
        Assert.Equal(25UL, Balance(connection));
    }

    [Fact]
    public void WalletAssetsSkipEmptyHoldingsAndUnknownAccounts()
    {
        // SPENT receives 3001, and the 5 that transfer_gmmr gives are then taken back by
        // revoke_gmmr. Only 3001 is expected to be validated, and the balance is expected to be 0.
        Send("asset_txn", "SPENT", 1, 3001);
        Send("transfer_gmmr", "SPENT", 5);
        Send("revoke_gmmr", "SPENT", 5);
        Connection connection = LoadLogin();
        connection.myAddr = "SPENT";
        connection.VerifyWalletAssets();
        Until(() => connection.validatedIDs.Count > 0);
        Assert.Equal(new[] { 3001 }, connection.validatedIDs);
        Assert.Equal(0UL, Balance(connection));

        // NOBODY was never funded. The test waits for the log line and expects no ids and a zero
        // balance rather than an error.
        connection.validatedIDs.Clear();
        connection.myAddr = "NOBODY";
        connection.VerifyWalletAssets();
        Until(() => EngineHost.Log.Any(line => line.Contains("no accounts found for address NOBODY")));
        Assert.Empty(connection.validatedIDs);
        Assert.Equal(0UL, Balance(connection));
    }

    [Fact]
    public void WalletDisconnect()
    {
        Connection connection = LoadLogin();
        // Approved is passed as the Func<bool> itself.
        Until(Approved);
        connection.DisconnectWC();
        Assert.False(Approved());
        // The 2.9 s and 0.2 s steps bracket the quit: it must be requested between 2.9 and 3.1 s
        // after the disconnect, and not before.
        EngineHost.StepSeconds(2.9f);
        Assert.False(Application.quitRequested);
        EngineHost.StepSeconds(0.2f);
        Assert.True(Application.quitRequested);
    }
}
