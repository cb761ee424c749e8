// Stand-in for Unity (UnityEngine): LayerMask over a 32-entry layer table (host names layers with LayerMask.SetLayerName)
using System;

namespace UnityEngine {
    [Serializable]
    public struct LayerMask {
        public int value;

        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "" };

        public static void SetLayerName(int layer, string name) { s_Names[layer] = name ?? ""; }

        public static int NameToLayer(string layerName) {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < 32; i++) if (s_Names[i] == layerName) return i;
            return -1;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.value = intVal; return m; }
    }
}
