// Stand-in for UnityEngine.UI.Selectable: the base of interactive UI widgets; keeps the interactable flag.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        private bool isInteractable = true;

        public bool interactable
        {
            get => isInteractable;
            set => isInteractable = value;
        }
    }
}
