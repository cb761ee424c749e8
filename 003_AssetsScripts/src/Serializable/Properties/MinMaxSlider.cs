/*
 * Holds a range inside limits, defaulting to 0.4 to 0.6 within 0 to 1, and draws random floats
 * from that range.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Serializable.Properties
{
    [Serializable]
    public class MinMaxSlider
    {
        public float minLimit;

        public float minValue = 0.4f;
        public float maxValue = 0.6f;

        public float maxLimit = 1f;

        public MinMaxSlider()
        {
            
        }

        public MinMaxSlider(float minValue, float maxValue, float minLimit, float maxLimit)
        {
            // The argument order is values first, then limits; all four are stored as given,
            // without any check.
            this.minValue = minValue;
            this.maxValue = maxValue;
            this.minLimit = minLimit;
            this.maxLimit = maxLimit;
        }

        public override string ToString()
        {
            return minLimit + "||  " + minValue + "  to  " + maxValue + "  ||" + maxLimit;
        }

        public float Random()
        {
            // The float Range is inclusive at both ends, so a range of 0.4 to 0.6 may return
            // exactly 0.6.
            return UnityEngine.Random.Range(minValue, maxValue);
        }
    }
}
