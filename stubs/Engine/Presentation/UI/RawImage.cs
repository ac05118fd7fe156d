// Stand-in for UnityEngine.UI.RawImage: keeps its texture and colour; draws nothing.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        private Texture imageTexture;

        public Texture texture
        {
            get => imageTexture;
            set => imageTexture = value;
        }
    }
}
