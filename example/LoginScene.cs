// The start: does the engine's part for the first scene, the login scene. It builds the objects that scene holds
// with the game's own classes, runs frames until the game asks for another scene or a few seconds pass, and prints
// the game's log.
using System;
using Assets.Scripts.UI.Demo.Connection;
using UnityEngine;
using UnityEngine.UI;

public static class LoginScene
{
    public const string Name = "Login";

    public static void Main()
    {
        EngineHost.Reset();
        EngineHost.RegisterScene(Name, Build);
        EngineHost.LoadScene(Name);
        EngineHost.StepUntil(() => EngineHost.RequestedScene != null, 5f);
        foreach (string line in EngineHost.Log) Console.WriteLine(line);
        Console.WriteLine(EngineHost.RequestedScene == null ? "Login scene ran " + Time.time + " s" : "The game asked for scene " + EngineHost.RequestedScene);
    }

    /// <summary>The login scene's objects, as its scene file holds them.</summary>
    public static void Build()
    {
        GameObject localData = new GameObject("LocalData") { tag = "LocalData" };
        localData.AddComponent<MatchSettings>();
        localData.AddComponent<ServerManager>();

        AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
        audio.sounds = new[] { Theme("LoginTheme"), Theme("CharacterSelectionTheme") };

        Connection connection = new GameObject("Connection").AddComponent<Connection>();
        connection.btnContinue = Child<Button>(connection, "ContinueButton");
        connection.btnContinue.gameObject.SetActive(false);
        connection.btnConnect = Child<Button>(connection, "ConnectButton");
        connection.versionText = Child<Text>(connection, "VersionText");
        connection.wrongVersionText = Child<Text>(connection, "WrongVersionText");
        connection.myFrame = new GameObject("Frame");
        connection.myFrame.transform.SetParent(connection.transform);
    }

    private static Sound Theme(string name)
    {
        return new Sound { name = name, clip = AudioClip.Create(name, 0, 2, 44100, false), volume = 1f, pitch = 1f, loop = true };
    }

    private static T Child<T>(Component parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go.AddComponent<T>();
    }
}
