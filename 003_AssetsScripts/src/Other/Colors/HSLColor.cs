/*
 * Converts between Unity Colors and hue, saturation and lightness, with hue in degrees. FromRGBA
 * and ToRGBA convert in each direction, and VividColor reuses ToRGBA with fixed saturation and
 * lightness.
 */
using UnityEngine;

namespace Assets.Scripts.Other.Colors
{
    /// <summary>
    /// A colour as hue (degrees), saturation, lightness and alpha (0 to 1)
    /// </summary>
    public struct HSLColor
    {
        public float h;
        public float s;
        public float l;
        public float a;

        public HSLColor(float h, float s, float l, float a)
        {
            this.h = h;
            this.s = s;
            this.l = l;
            this.a = a;
        }

        public static HSLColor FromRGBA(Color c)
        {
            float max = Mathf.Max(c.r, c.g, c.b);
            float min = Mathf.Min(c.r, c.g, c.b);
            float l = (max + min) / 2f;
            float h = 0f, s = 0f;
            float d = max - min;

            // Grey inputs skip this block, leaving hue and saturation at 0.
            if (d > 0f)
            {
                s = l > .5f ? d / (2f - max - min) : d / (max + min);
                // The sector follows the largest channel, and red wins ties: (1,1,0) gives (1-0)/1
                // = 1, times 60 = 60 degrees. The +6 keeps hues positive when blue exceeds green,
                // so magenta (1,0,1) gives 5, which is 300 degrees.
                if (max == c.r)
                    h = (c.g - c.b) / d + (c.g < c.b ? 6f : 0f);
                else if (max == c.g)
                    h = (c.b - c.r) / d + 2f;
                else
                    h = (c.r - c.g) / d + 4f;
                h *= 60f;
            }

            return new HSLColor(h, s, l, c.a);
        }

        public Color ToRGBA()
        {
            // Repeat wraps any hue into the range 0 to 360 first, so -30 behaves as 330.
            float hue = Mathf.Repeat(h, 360f) / 360f;
            float sat = Mathf.Clamp01(s);
            float light = Mathf.Clamp01(l);

            if (sat == 0f)
                return new Color(light, light, light, a);

            float q = light < .5f ? light * (1f + sat) : light + sat - light * sat;
            float p = 2f * light - q;
            // Red and blue sample the hue a third of a turn to either side. For pure red (h 0, s
            // 1, l .5), q is 1 and p is 0, giving (1, 0, 0).
            return new Color(HueToRGB(p, q, hue + 1f / 3f), HueToRGB(p, q, hue), HueToRGB(p, q, hue - 1f / 3f), a);
        }

        /// <summary>
        /// The same hue fully saturated at medium lightness
        /// </summary>
        public Color VividColor()
        {
            return new HSLColor(h, 1f, .5f, a).ToRGBA();
        }

        private static float HueToRGB(float p, float q, float t)
        {
            // A piecewise ramp: it rises from p to q over the first sixth, holds q until one half,
            // falls back by two thirds, then stays at p.
            t = Mathf.Repeat(t, 1f);
            if (t < 1f / 6f) return p + (q - p) * 6f * t;
            if (t < .5f) return q;
            if (t < 2f / 3f) return p + (q - p) * (2f / 3f - t) * 6f;
            return p;
        }
    }
}
