// Stand-in for UnityEngine.AudioListener: an enable flag only; hears nothing.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}
