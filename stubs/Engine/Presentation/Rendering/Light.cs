// Stand-in for UnityEngine.Light: an enable flag only; lights nothing.
namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
    }
}
