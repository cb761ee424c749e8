using UnityEngine;

namespace Assets.Scripts.Other.Utilities
{
    /// <summary>
    /// A sine wave whose frequency and amplitude can change over time without the output jumping
    /// </summary>
    public class SinePhase
    {
        private float amplitude;
        private float frequency;
        private float phase;

        public SinePhase(float amplitude, float frequency)
        {
            this.amplitude = amplitude;
            this.frequency = frequency;
        }

        public float GetFrequency()
        {
            return frequency;
        }

        /// <summary>
        /// Changes the frequency, shifting the phase so the value at the given time stays the same
        /// </summary>
        public void SetNewFrequency(float frequency, float time)
        {
            phase += (this.frequency - frequency) * time;
            this.frequency = frequency;
        }

        public float GetAmplitude()
        {
            return amplitude;
        }

        public void SetNewAmplitude(float amplitude)
        {
            this.amplitude = amplitude;
        }

        public float Evaluate(float time)
        {
            return amplitude * Mathf.Sin(frequency * time + phase);
        }
    }
}
