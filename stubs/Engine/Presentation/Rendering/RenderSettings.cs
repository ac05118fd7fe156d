// Stand-in for UnityEngine.RenderSettings, UnityEngine.Rendering.AmbientMode and DynamicGI: keep the scene's
// lighting settings as set; nothing is lit. Cleared when the host resets the engine.
namespace UnityEngine.Rendering
{
    public enum AmbientMode
    {
        Skybox = 0,
        Trilight = 1,
        Flat = 3,
        Custom = 4
    }
}

namespace UnityEngine
{
    using UnityEngine.Rendering;

    public sealed class RenderSettings
    {
        private static Light sunLight;
        private static Material skyboxMaterial;
        private static AmbientMode mode;
        private static Color ambient;

        static RenderSettings()
        {
            Reset();
            EngineHost.Resetting += Reset;
        }

        private static void Reset()
        {
            sunLight = null;
            skyboxMaterial = null;
            mode = AmbientMode.Skybox;
            ambient = new Color(0.2f, 0.2f, 0.2f, 1f);
        }

        public static Light sun
        {
            get => sunLight;
            set => sunLight = value;
        }

        public static Material skybox
        {
            get => skyboxMaterial;
            set => skyboxMaterial = value;
        }

        public static AmbientMode ambientMode
        {
            get => mode;
            set => mode = value;
        }

        public static Color ambientLight
        {
            get => ambient;
            set => ambient = value;
        }
    }

    public sealed class DynamicGI
    {
        // Nothing to recompute: there is no lighting.
        public static void UpdateEnvironment()
        {
        }
    }
}
