// The start: does the engine's part for the first scene, the login scene. It starts the stand-in web services
// in-process and points the game's origins at them (SERVICES_URL), builds the objects that scene holds with the
// game's own classes, runs frames at the engine's pace until the continue button is shown (or the game asks for
// another scene, or ten seconds pass), and prints the game's log.
using System;
using System.Reflection;
using System.Threading;
using Assets.Scripts.UI.Demo.Connection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WalletConnectUnity.Core;
using WebServices;

public static class LoginScene
{
    public const string Name = "Login";

    public static void Main()
    {
        using (Server services = Server.Start())
        {
            Environment.SetEnvironmentVariable("SERVICES_URL", services.BaseUrl);
            string wallet = Environment.GetEnvironmentVariable("WALLET_ADDRESS");
            EngineHost.Reset();
            EngineHost.RegisterScene(Name, Build);
            EngineHost.LoadScene(Name);
            Connection connection = Connection.instance;
            bool approved = false;
            while (Time.time < 10f && EngineHost.RequestedScene == null &&
                !(connection.btnContinue.gameObject.activeSelf && (approved || string.IsNullOrEmpty(wallet))))
            {
                EngineHost.Step();
                Thread.Sleep((int)(EngineHost.FrameDelta * 1000));
                approved = WalletConnect.Instance.ActiveSession.Namespaces != null;
            }
            foreach (string line in EngineHost.Log) Console.WriteLine(line);
            Console.WriteLine("Stand-in services at " + services.BaseUrl + ": backend version " + services.Version + ", " + connection.versionText.text);
            Console.WriteLine(connection.IndexerHealth ?? "Indexer health check passed");
            Console.WriteLine(approved ? "The wallet approved " + wallet : "No wallet approved (WALLET_ADDRESS is unset)");
            Console.WriteLine(connection.btnContinue.gameObject.activeSelf ? "The continue button is shown after " + Time.time + " s" : "No continue button after " + Time.time + " s");
        }
    }

    /// <summary>The login scene's objects, as its scene file holds them. ServerManager's sections and its Photon connect
    /// (with the panels its DemoUIManager switches) sit under LocalData, which lives on into the menu scene.</summary>
    public static void Build()
    {
        GameObject localData = new GameObject("LocalData") { tag = "LocalData" };
        localData.AddComponent<MatchSettings>();
        ServerManager server = localData.AddComponent<ServerManager>();
        server.LoginSection = new[] { Panel("LoginPanel", localData.transform, true) };
        server.RegisterSection = new[] { Panel("RegisterPanel", localData.transform) };
        server.LoadingSection = Panel("Loading", localData.transform);
        server._InputNickname = Child<TMP_InputField>(server.RegisterSection[0].transform, "Nickname");
        Child<Button>(server.RegisterSection[0].transform, "RegisterButton").onClick.AddListener(server.RegisterAction);
        GameObject menu = Panel("Menu", localData.transform);
        server._PhotonConnectToServer = menu.AddComponent<PhotonConnectFromMenu>();
        DemoUIManager manager = menu.AddComponent<DemoUIManager>();
        manager.loginMenuObject = Panel("LoginMenu", menu.transform, true);
        manager.characterMenuObject = Panel("CharacterMenu", menu.transform);
        manager.loadingUIObject = Panel("LoadingUI", menu.transform);
        // The scene file sets PhotonConnectFromMenu's private serialized field.
        typeof(PhotonConnectFromMenu).GetField("manager", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(server._PhotonConnectToServer, manager);

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.sounds = new[] { Theme("LoginTheme"), Theme("CharacterSelectionTheme") };

        Connection connection = new GameObject("Connection").AddComponent<Connection>();
        connection.btnContinue = Child<Button>(connection.transform, "ContinueButton");
        connection.btnContinue.gameObject.SetActive(false);
        connection.btnContinue.onClick.AddListener(connection.ContinueWithButton);
        connection.btnConnect = Child<Button>(connection.transform, "ConnectButton");
        connection.btnConnect.onClick.AddListener(connection.VerifyVersion);
        connection.versionText = Child<Text>(connection.transform, "VersionText");
        connection.wrongVersionText = Child<Text>(connection.transform, "WrongVersionText");
        connection.myFrame = new GameObject("Frame");
        connection.myFrame.transform.SetParent(connection.transform);
    }

    private static Sound Theme(string name)
    {
        return new Sound { name = name, clip = AudioClip.Create(name, 0, 2, 44100, false), volume = 1f, pitch = 1f, loop = true };
    }

    private static GameObject Panel(string name, Transform parent, bool active = false)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    private static T Child<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }
}
