// Stand-in for UnityEngine.EventSystems.EventSystem: only so pointer event data can be made as the engine makes it.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
    }
}
