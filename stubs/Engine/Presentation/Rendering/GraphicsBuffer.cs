// Stand-in for UnityEngine.GraphicsBuffer: only the type exists, for a `using static` in the scripts; no GPU data.
namespace UnityEngine
{
    public sealed class GraphicsBuffer
    {
        private GraphicsBuffer()
        {
        }
    }
}
