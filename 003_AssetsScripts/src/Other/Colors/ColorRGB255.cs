/*
 * RGB colour on a 0..255 scale with conversions to CIE XYZ, to a Unity Color and to a
 * System.Drawing.Color. Out-of-range constructor arguments are logged and leave R, G and B at
 * zero.
 */
using UnityEngine;

namespace Assets.Scripts.Other.Colors
{
    /// <summary>
    /// Container for an RGB value, values should be in [-0.1, 256]
    /// </summary>
    public class ColorRGB255 : IColor
    {
        private const float MIN = -0.1f;
        private const float MAX = +256f;

        public ColorRGB255(float r, float g, float b)
        {
            bool rOk = (r >= MIN && r <= MAX);
            bool gOk = (g >= MIN && g <= MAX);
            bool bOk = (b >= MIN && b <= MAX);

            if(rOk && gOk && bOk)
            {
                R = r;
                G = g;
                B = b;
            }
            else
            {
                Debug.LogError("Invalid arguments for RGB colour: r:" + r + " g:" + g + " b:" + b);
            }
        }

        public float R { get; private set; }
        public float G { get; private set; }
        public float B { get; private set; }
        
        public ColorXYZ100 ToXYZ100()
        {
            // Values must in [0, 1]
            float r = R / 255;
            float g = G / 255;
            float b = B / 255;

            // Source - http://www.easyrgb.com/index.php?X=MATH&H=02
            if ( r > 0.04045f )
            {
                // This is sRGB gamma expansion: values above 0.04045 use the power curve and
                // smaller ones the linear segment, giving linear light in 0..1.
                r = Mathf.Pow(( ( r + 0.055f ) / 1.055f ), 2.4f);
            }
            else
            {
                r = r / 12.92f;
            }
            if ( g > 0.04045f )
            {
                g = Mathf.Pow(( ( g + 0.055f ) / 1.055f ), 2.4f);
            }
            else
            {
                g = g / 12.92f;
            }
            if ( b > 0.04045 )
            {
                b = Mathf.Pow(( ( b + 0.055f ) / 1.055f ), 2.4f);
            }
            else
            {
                b = b / 12.92f;
            }

            // For white (255, 255, 255) every channel is 100 here, and the matrix below gives
            // about X 95.05, Y 100, Z 108.9, the D65 white point.
            r *= 100;
            g *= 100;
            b *= 100;

            // Constants specifically for the sRGB standard
            float x = r*0.4124f + g*0.3576f + b*0.1805f;
            float y = r*0.2126f + g*0.7152f + b*0.0722f;
            float z = r*0.0193f + g*0.1192f + b*0.9505f;

            return new ColorXYZ100(x, y, z);
        }

        public Color ToUnityColor()
        {
            // No clamping here, so a channel of 256 gives slightly more than 1.
            float r = R / 255f;
            float g = G / 255f;
            float b = B / 255f;

            return new Color(r, g, b);
        }

        public System.Drawing.Color ToSystemColor()
        {
            // Each channel is rounded, then clamped to 0..255: 255.6 rounds to 256 and is clamped
            // to 255, and -0.1 rounds to 0.
            int r = Mathf.Clamp(Mathf.RoundToInt(R), 0, 255);
            int g = Mathf.Clamp(Mathf.RoundToInt(G), 0, 255);
            int b = Mathf.Clamp(Mathf.RoundToInt(B), 0, 255);

            return System.Drawing.Color.FromArgb(r, g, b);
        }
    }
}
