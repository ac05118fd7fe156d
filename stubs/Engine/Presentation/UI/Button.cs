// Stand-in for UnityEngine.UI.Button: holds the onClick event; a click is onClick.Invoke().
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent clickedEvent = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => clickedEvent;
            set => clickedEvent = value;
        }
    }
}
