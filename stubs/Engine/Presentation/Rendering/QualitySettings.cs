// Stand-in for UnityEngine.QualitySettings and AnisotropicFiltering: the engine's six default quality levels by
// name, the current level and the settings scripts write; nothing changes in drawing. Cleared on engine reset.
namespace UnityEngine
{
    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2
    }

    public sealed class QualitySettings
    {
        private static readonly string[] levelNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int level;
        private static int msaa;
        private static AnisotropicFiltering anisotropic;

        static QualitySettings()
        {
            Reset();
            EngineHost.Resetting += Reset;
        }

        private static void Reset()
        {
            level = levelNames.Length - 1;
            msaa = 0;
            anisotropic = AnisotropicFiltering.Enable;
        }

        public static string[] names => (string[])levelNames.Clone();

        public static int GetQualityLevel() => level;

        // An index outside the levels changes nothing.
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (index >= 0 && index < levelNames.Length)
            {
                level = index;
            }
        }

        public static int antiAliasing
        {
            get => msaa;
            set => msaa = value;
        }

        public static AnisotropicFiltering anisotropicFiltering
        {
            get => anisotropic;
            set => anisotropic = value;
        }
    }
}
