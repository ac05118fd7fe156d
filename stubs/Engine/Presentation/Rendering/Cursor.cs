// Stand-in for UnityEngine.Cursor and CursorLockMode: keep the lock mode and visibility scripts set.
// Cleared on engine reset.
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2
    }

    public sealed class Cursor
    {
        private static CursorLockMode lockMode;
        private static bool isVisible;

        static Cursor()
        {
            Reset();
            EngineHost.Resetting += Reset;
        }

        private static void Reset()
        {
            lockMode = CursorLockMode.None;
            isVisible = true;
        }

        public static CursorLockMode lockState
        {
            get => lockMode;
            set => lockMode = value;
        }

        public static bool visible
        {
            get => isVisible;
            set => isVisible = value;
        }
    }
}
