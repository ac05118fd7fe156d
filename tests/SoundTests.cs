using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SoundTests : EngineTest
{
    private static AudioClip Clip(string name, int seconds) => AudioClip.Create(name, seconds * 1000, 1, 1000, false);

    [Fact]
    public void MusicAndSound()
    {
        PlayerPrefs.SetFloat("Music", 0.3f);
        PlayerPrefs.SetFloat("Effect", 0.7f);
        AudioClip theme = Clip("Theme", 60), shot = Clip("Shot", 1);
        Sound sound = new Sound { name = "Theme", clip = theme, volume = 1f, pitch = 1.2f, loop = true };
        AudioManager audio = null;
        EngineHost.RegisterScene("Menu", () => (audio = new GameObject("Audio").AddComponent<AudioManager>()).sounds = new[] { sound });
        EngineHost.RegisterScene("Match", () => new GameObject("Audio").AddComponent<AudioManager>());
        EngineHost.LoadScene("Menu");
        AudioSource source = sound.source;
        Assert.Equal((theme, 1f, 1.2f, true), (source.clip, source.volume, source.pitch, source.loop));
        audio.Play("Theme");
        audio.Play("Missing");
        Assert.Contains("Warning: Sound: Missing not found!", EngineHost.Log);
        EngineHost.Step();
        Assert.True(source.isPlaying);
        Assert.Equal(0.3f, source.volume);
        PlayerPrefs.SetFloat("Music", 0.5f);
        EngineHost.StepSeconds(0.25f);
        Assert.Equal(0.5f, source.volume);

        SceneManager.LoadScene("Match");
        EngineHost.Step(2);
        Assert.Same(audio, AudioManager.instance);
        Assert.Single(Object.FindObjectsOfType<AudioManager>());
        audio.Pause("Theme");
        Assert.False(source.isPlaying);

        GameObject prefab = EngineHost.RegisterPrefab("Sound", () =>
        {
            GameObject go = new GameObject();
            go.AddComponent<SoundObject>()._AudioPlayer = go.AddComponent<AudioSource>();
            return go;
        });
        SoundManager manager = null;
        BoxCollider pad = null;
        EngineHost.Build(() =>
        {
            manager = new GameObject("SoundManager").AddComponent<SoundManager>();
            manager._AudioSource = manager.gameObject.AddComponent<AudioSource>();
            manager._SoundPrefab = prefab;
            SoundOneShot oneShot = new GameObject("Shrine").AddComponent<SoundOneShot>();
            oneShot.transform.position = new Vector3(0, 0, 5);
            (oneShot._Clip, oneShot.audioPrefab) = (shot, prefab);
            pad = new GameObject("Pad").AddComponent<BoxCollider>();
            pad.gameObject.AddComponent<AudioSource>();
            pad.gameObject.AddComponent<TriggerSound>().soundFX = shot;
        });
        EngineHost.Step();
        manager.PlaySound(shot, new Vector3(1, 2, 3), false);
        AudioSource[] played = Object.FindObjectsOfType<SoundObject>().Select(s => s._AudioPlayer).ToArray();
        AudioSource atPoint = played.Single(s => s.transform.position == new Vector3(1, 2, 3));
        AudioSource shrine = played.Single(s => s.transform.position == new Vector3(0, 0, 5));
        Assert.Equal((shot, 0.7f, 1f, true), (atPoint.clip, atPoint.volume, atPoint.pitch, atPoint.isPlaying));
        Assert.True(shrine.isPlaying && shrine.pitch >= 0.8f && shrine.pitch <= 1.25f);
        manager.PlayClipOneShot(shot);
        Assert.Equal((shot, 0.7f), manager._AudioSource.OneShots.Single());

        GameObject player = new GameObject("Player") { tag = "Player" }, pet = new GameObject("Pet");
        EngineHost.Trigger("OnTriggerEnter", pad, player.AddComponent<CapsuleCollider>());
        EngineHost.Trigger("OnTriggerEnter", pad, pet.AddComponent<CapsuleCollider>());
        Assert.Equal(shot, pad.GetComponent<AudioSource>().OneShots.Single().clip);
        EngineHost.StepSeconds(1.5f);
        Assert.Empty(Object.FindObjectsOfType<SoundObject>());
    }
}
