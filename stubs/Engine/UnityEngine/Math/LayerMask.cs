// Stand-in for UnityEngine.LayerMask (engine layer bit mask and layer names): the engine's built-in layer names,
// user layers named by the host.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        private static readonly string[] names = new string[32];

        static LayerMask()
        {
            ResetNames();
            EngineHost.Resetting += ResetNames;
        }

        // Host hook: back to the engine's built-in layers only.
        internal static void ResetNames()
        {
            for (int i = 0; i < names.Length; i++)
            {
                names[i] = "";
            }
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        // Host hook: names a layer (as the project's tag and layer settings would).
        internal static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer >= names.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(layer), "Layer numbers are 0 to 31.");
            }
            names[layer] = name ?? "";
        }

        public int value
        {
            get { return m_Mask; }
            set { m_Mask = value; }
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = new LayerMask();
            mask.m_Mask = intVal;
            return mask;
        }

        // The layer number of a named layer, or -1.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            for (int i = 0; i < names.Length; i++)
            {
                if (names[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        // The name of a layer, or "" when it has none.
        public static string LayerToName(int layer)
        {
            if (layer < 0 || layer >= names.Length)
            {
                return "";
            }
            return names[layer];
        }

        // The mask with the bits of the named layers set (unknown names are skipped).
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = NameToLayer(layerName);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
