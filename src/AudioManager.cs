/*
 * Keeps one persistent audio player that gives each Sound its own AudioSource and plays or pauses
 * them by name.
 */
using UnityEngine;
using System;

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;
    public static AudioManager instance;
    
    void Awake()
    {
        if (instance == null)
            instance = this;
        else
        {
            if (instance != this)
            {
                Destroy(gameObject);
            }
        }
        DontDestroyOnLoad(gameObject);
        
        foreach (Sound sound in sounds)
        {
            sound.source = gameObject.AddComponent<AudioSource>();
            sound.source.clip = sound.clip;
            sound.source.volume = sound.volume;
            sound.source.pitch = sound.pitch;
            sound.source.loop = sound.loop;
        }
        // Every quarter second, starting at once, every source's volume is overwritten with the
        // saved Music preference, replacing each Sound's own volume; PlayerPrefs.GetFloat returns
        // 0 when that key is unset.
        InvokeRepeating(nameof(UpdateVolume),0f,0.25f);
    }

    private void UpdateVolume(){
        foreach (Sound sound in sounds)
        {
            sound.source.volume = PlayerPrefs.GetFloat("Music");
        }
    }
    public void Play (string name)
    {
        // Finds the first Sound with exactly that name; an unknown name only logs a warning.
        Sound sound = Array.Find(sounds, sound => sound.name == name);
        if (sound == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        sound.source.Play();
    }

     public void Pause (string name)
    {
        Sound sound = Array.Find(sounds, sound => sound.name == name);
        if (sound == null)
        {
            Debug.LogWarning("Sound: " + name + " not found!");
            return;
        }
        sound.source.Pause();
    }
}
