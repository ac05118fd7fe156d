// Stand-in for UnityEngine.EventSystems BaseEventData and PointerEventData: the data handed to pointer handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        private readonly EventSystem eventSystem;

        public BaseEventData(EventSystem eventSystem)
        {
            this.eventSystem = eventSystem;
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
