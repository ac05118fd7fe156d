/*
 * Inspector data for one clip; AudioManager creates and fills source at runtime, so it is hidden.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Sound
{
    public string name;

    public AudioClip clip;

    [Range(0f,1f)]
    public float volume;

    [Range(.1f,3f)]
    public float pitch;

    public bool loop;

    [HideInInspector] public AudioSource source;

    
}
