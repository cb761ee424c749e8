/*
 * Converts the stored XYZ triple to CIE Lab or to 0-255 sRGB. Each conversion reads only the
 * properties, returns a new colour object and clamps its output.
 */
using UnityEngine;

namespace Assets.Scripts.Other.Colors
{
    /// <summary>
    /// Container for a CIE XYZ value on a 0-100 scale (D65 white: 95.047, 100, 108.883)
    /// </summary>
    public class ColorXYZ100 : IColor
    {
        private const float WHITE_X = 95.047f;
        private const float WHITE_Y = 100f;
        private const float WHITE_Z = 108.883f;

        public ColorXYZ100(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; private set; }
        public float Y { get; private set; }
        public float Z { get; private set; }

        public ColorLab100 ToLab100()
        {
            // Source - http://www.easyrgb.com/index.php?X=MATH&H=07
            float x = LabCurve(X / WHITE_X);
            float y = LabCurve(Y / WHITE_Y);
            float z = LabCurve(Z / WHITE_Z);

            // Each axis is divided by the white point first, so white gives 1 on every axis after
            // the curve: L 100, a 0, b 0. a and b are clamped to the range -128 to 100.
            float l = Mathf.Clamp(116 * y - 16, 0, 100);
            float a = Mathf.Clamp(500 * (x - y), -128, 100);
            float b = Mathf.Clamp(200 * (y - z), -128, 100);

            return new ColorLab100(l, a, b);
        }

        public ColorRGB255 ToRGB255()
        {
            // Source - http://www.easyrgb.com/index.php?X=MATH&H=01
            float x = X / 100;
            float y = Y / 100;
            float z = Z / 100;

            // Example: the white point, scaled to .95047, 1, 1.08883, gives r close to 1.0, which
            // Gamma turns into 255.
            float r = x * 3.2406f + y * -1.5372f + z * -0.4986f;
            float g = x * -0.9689f + y * 1.8758f + z * 0.0415f;
            float b = x * 0.0557f + y * -0.2040f + z * 1.0570f;

            return new ColorRGB255(Gamma(r), Gamma(g), Gamma(b));
        }

        private static float LabCurve(float v)
        {
            // A cube root above the threshold and a straight line below it.
            return v > 0.008856f ? Mathf.Pow(v, 1f / 3f) : 7.787f * v + 16f / 116;
        }

        private static float Gamma(float v)
        {
            // Negative inputs take the linear branch and come out negative, and the clamp below
            // then turns them into 0.
            v = v > 0.0031308f ? 1.055f * Mathf.Pow(v, 1 / 2.4f) - 0.055f : 12.92f * v;
            return Mathf.Clamp(v * 255, 0, 255);
        }
    }
}
