// Stand-in for the legacy UnityEngine.Input and KeyCode: reads keys, buttons and axes that the host sets.
// A press or release set between frames shows in GetKeyDown/GetButtonDown during the next frame only.
// Cleared when the host resets the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        F = 102
    }

    public sealed class Input
    {
        private static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysPressedPending = new HashSet<KeyCode>();
        private static HashSet<KeyCode> keysPressedThisFrame = new HashSet<KeyCode>();
        private static readonly HashSet<string> heldButtons = new HashSet<string>();
        private static HashSet<string> buttonsPressedPending = new HashSet<string>();
        private static HashSet<string> buttonsPressedThisFrame = new HashSet<string>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        static Input()
        {
            EngineHost.BeforeUpdate += NextFrame;
            EngineHost.Resetting += Reset;
        }

        private static void NextFrame()
        {
            keysPressedThisFrame = keysPressedPending;
            keysPressedPending = new HashSet<KeyCode>();
            buttonsPressedThisFrame = buttonsPressedPending;
            buttonsPressedPending = new HashSet<string>();
        }

        private static void Reset()
        {
            heldKeys.Clear();
            keysPressedPending.Clear();
            keysPressedThisFrame.Clear();
            heldButtons.Clear();
            buttonsPressedPending.Clear();
            buttonsPressedThisFrame.Clear();
            axes.Clear();
        }

        // Host hook: press (true) or release (false) a key.
        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && heldKeys.Add(key))
            {
                keysPressedPending.Add(key);
            }
            else if (!down)
            {
                heldKeys.Remove(key);
            }
        }

        // Host hook: press (true) or release (false) a virtual button such as "Jump" or "Fire1".
        internal static void SetButton(string buttonName, bool down)
        {
            if (down && heldButtons.Add(buttonName))
            {
                buttonsPressedPending.Add(buttonName);
            }
            else if (!down)
            {
                heldButtons.Remove(buttonName);
            }
        }

        // Host hook: set a virtual axis such as "Horizontal" or "Mouse X"; it keeps the value until set again.
        internal static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static bool GetKeyDown(KeyCode key) => keysPressedThisFrame.Contains(key);

        public static bool GetButton(string buttonName) => heldButtons.Contains(buttonName);

        public static bool GetButtonDown(string buttonName) => buttonsPressedThisFrame.Contains(buttonName);

        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;
    }
}
