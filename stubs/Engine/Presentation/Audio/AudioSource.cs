// Stand-in for UnityEngine.AudioSource (engine audio): keeps state only, plays no sound. Play() makes isPlaying
// true until Pause() or the end of a non-looping clip that has a length; PlayOneShot records each clip it was given
// with its volume scale.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private AudioClip sourceClip;
        private float sourceVolume = 1f;
        private float sourcePitch = 1f;
        private bool sourceLoop;
        [NonSerialized] private bool playing;
        [NonSerialized] private float playTime;
        [NonSerialized] private List<(AudioClip clip, float volumeScale)> oneShots = new List<(AudioClip, float)>();

        public AudioClip clip
        {
            get => sourceClip;
            set => sourceClip = value;
        }

        public float volume
        {
            get => sourceVolume;
            set => sourceVolume = Mathf.Clamp01(value);
        }

        public float pitch
        {
            get => sourcePitch;
            set => sourcePitch = value;
        }

        public bool loop
        {
            get => sourceLoop;
            set => sourceLoop = value;
        }

        public bool isPlaying => playing;

        // The clips given to PlayOneShot with their volume scales, oldest first, for the host and tests to read.
        internal IReadOnlyList<(AudioClip clip, float volumeScale)> OneShots => oneShots ??= new List<(AudioClip, float)>();

        public void Play()
        {
            if (sourceClip == null)
            {
                return;
            }
            playTime = 0f;
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            (oneShots ??= new List<(AudioClip, float)>()).Add((clip, volumeScale));
        }

        internal override void EngineUpdate()
        {
            if (!playing)
            {
                return;
            }
            playTime += Time.deltaTime * Mathf.Abs(sourcePitch);
            if (!sourceLoop && sourceClip != null && sourceClip.length > 0f && playTime >= sourceClip.length)
            {
                playing = false;
            }
        }
    }
}
