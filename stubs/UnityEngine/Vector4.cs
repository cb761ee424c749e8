// Stand-in for Unity (UnityEngine): Vector4
using System;
using System.Globalization;

namespace UnityEngine {
    [Serializable]
    public struct Vector4 {
        public float x, y, z, w;

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w); }
    }
}
