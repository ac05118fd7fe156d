using Assets.Scripts.UI.Demo.Connection;
using UnityEngine;
using Xunit;

public class LoginTests : EngineTest
{
    [Fact]
    public void LoginSceneBoots()
    {
        EngineHost.RegisterScene(LoginScene.Name, LoginScene.Build);
        EngineHost.LoadScene(LoginScene.Name);
        EngineHost.Step();

        Assert.Same(Object.FindObjectOfType<Connection>(), Connection.instance);
        AudioManager audio = AudioManager.instance;
        Assert.True(System.Array.Find(audio.sounds, s => s.name == "LoginTheme").source.isPlaying);
        Assert.False(System.Array.Find(audio.sounds, s => s.name == "CharacterSelectionTheme").source.isPlaying);
    }
}
