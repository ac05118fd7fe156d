// Stand-in for UnityEngine.Animation (legacy animation component): plays nothing; Play() is recorded in isPlaying.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }
    }
}
