// Stand-in for UnityEngine.Canvas and RenderMode: keeps the render mode; draws nothing.
namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class Canvas : Behaviour
    {
        private RenderMode canvasRenderMode = RenderMode.ScreenSpaceOverlay;

        public RenderMode renderMode
        {
            get => canvasRenderMode;
            set => canvasRenderMode = value;
        }
    }
}
