/*
 * Lab colour with L up to 100 that converts back to XYZ on the same 0..100 scale and averages sets
 * of colours. Out-of-range constructor arguments are logged and leave L, A and B at zero.
 */
using UnityEngine;

namespace Assets.Scripts.Other.Colors
{
    public class ColorLab100 : IColor
    {
        private const float MIN =  -128;
        private const float MAX =  +100;

        public ColorLab100(float l, float a, float b)
        {
            bool lOk = (l >= -0.1 && l <= MAX);
            bool aOk = (a >= MIN && a <= MAX);
            bool bOk = (b >= MIN && b <= MAX);

            if(lOk && aOk && bOk)
            {
                L = l;
                A = a;
                B = b;
            }
            else
            {
                Debug.LogError("Invalid arguments for Lab colour: l:" + l + " a:" + a + " b:" + b);
            }
        }

        public float L { get; private set; }
        public float A { get; private set; }
        public float B { get; private set; }

        public ColorXYZ100 ToXYZ100()
        {
            // Inverse CIE Lab transform with the D65 white point 95.047, 100, 108.883: each
            // component is cubed above the 0.008856 threshold and taken from the linear segment
            // below it. For example, L 100, a 0, b 0 gives y = x = z = 1 and returns the white
            // point itself.
            float y = (L + 16) / 116;
            float x = A/500 + y;
            float z = y - B/200;

            if(Mathf.Pow(y, 3) > 0.008856f)
            {
                y = Mathf.Pow(y, 3);
            }
            else
            {
                y = (y - 16f/116) / 7.787f;
            }

            if(Mathf.Pow(x, 3) > 0.008856f)
            {
                x = Mathf.Pow(x, 3);
            }
            else
            {
                x = (x - 16f/116) / 7.787f;
            }

            if(Mathf.Pow(z, 3) > 0.008856f)
            {
                z = Mathf.Pow(z, 3);
            }
            else
            {
                z = (z - 16f/116) / 7.787f;
            }

            float finalX = 95.047f * x;
            float finalY = MAX * y;
            float finalZ = 108.883f * z;

            return new ColorXYZ100(finalX, finalY, finalZ);
        }

        public static ColorLab100 Mix(ColorLab100[] labs)
        {
            float cumulativeL = 0;
            float cumulativeA = 0;
            float cumulativeB = 0;

            int count = 0;

            foreach(ColorLab100 lab in labs)
            {
                cumulativeL += lab.L;
                cumulativeA += lab.A;
                cumulativeB += lab.B;

                count++;
            }

            // An empty array leaves count at zero, and 0/0 gives NaN, which fails the range
            // checks, so the result is logged and holds zeros.
            cumulativeL /= count;
            cumulativeA /= count;
            cumulativeB /= count;

            return new ColorLab100(cumulativeL, cumulativeA, cumulativeB);
        }
    }
}
