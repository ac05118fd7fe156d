// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: the base of drawn UI elements; keeps the colour only.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private Color graphicColor = Color.white;

        public virtual Color color
        {
            get => graphicColor;
            set => graphicColor = value;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
