using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Other.Colors
{
    public static class ColorTools
    {
        public static ColorRGB255 UnityToColorRGB255(Color color)
        {
            // Channels outside 0..1 (such as HDR values) are clamped first, so each channel lands
            // in 0..255.
            return new ColorRGB255(Mathf.Clamp01(color.r) * 255, Mathf.Clamp01(color.g) * 255, Mathf.Clamp01(color.b) * 255);
        }

        /// <summary>
        /// Parses "r, g, b[, a]" with components either all in [0, 1] or in [0, 255]
        /// </summary>
        public static Color ParseUnityColor(string value)
        {
            // Fewer than three numbers throws IndexOutOfRangeException, and a part that is not a
            // number throws FormatException.
            float[] parts = value.Split(new[] { ',', ' ', ';' }, System.StringSplitOptions.RemoveEmptyEntries)
                .Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();

            // One part above 1, alpha included, puts every part on the 0..255 scale. "255, 128, 0"
            // gives (1, about 0.5, 0), while "1, 1, 1" stays white on the 0..1 scale.
            float scale = parts.Any(p => p > 1f) ? 255f : 1f;
            float a = parts.Length > 3 ? parts[3] / scale : 1f;

            return new Color(parts[0] / scale, parts[1] / scale, parts[2] / scale, a);
        }

        /// <summary>
        /// Moves the Lab lightness of a colour by amount (a fraction of the full lightness range)
        /// </summary>
        public static Color ChangeLightness(Color color, float amount)
        {
            ColorLab100 lab = UnityToColorRGB255(color).ToXYZ100().ToLab100();
            // An amount of 0.1 adds 10 to L, and L stays within 0..100.
            float l = Mathf.Clamp(lab.L + amount * 100, 0, 100);
            Color result = new ColorLab100(l, lab.A, lab.B).ToXYZ100().ToRGB255().ToUnityColor();
            // The Lab round trip carries no alpha, so the input's alpha is put back.
            result.a = color.a;
            return result;
        }
    }
}
