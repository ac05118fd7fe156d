// Stand-in for UnityEngine.AudioClip: a blank placeholder with a name and a length; holds no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private float clipLength;

        private AudioClip()
        {
        }

        public float length => clipLength;

        // As the engine's: the length is lengthSamples / frequency seconds.
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.clipLength = frequency > 0 ? (float)lengthSamples / frequency : 0f;
            return clip;
        }
    }
}
