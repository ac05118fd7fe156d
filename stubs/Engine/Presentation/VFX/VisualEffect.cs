// Stand-in for UnityEngine.VFX.VisualEffect (VFX Graph effect): keeps whether it was last played or stopped; draws
// nothing. Like the engine's default initial event, it starts playing each time it is enabled.
using System;

namespace UnityEngine.VFX
{
    public class VisualEffect : Behaviour
    {
        [NonSerialized] private bool playing;

        // True after Play() or enabling, false after Stop(); for the host and tests to read.
        internal bool IsPlaying => playing;

        public void Play()
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        internal override void EngineOnEnable()
        {
            playing = true;
        }
    }
}
