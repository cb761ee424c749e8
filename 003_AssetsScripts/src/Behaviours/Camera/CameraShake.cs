using System.Linq;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Camera {

    /// <summary>
    /// Uses sine functions to shake a transform.
    /// The sine frequency and amplitude can change overtime.
    /// </summary>
    /// 
    [MonoDoc("Uses sine functions to shake a transform. The sine frequency and amplitude can change overtime.")]
    public class CameraShake : MonoBehaviour {

        /// <summary>
        /// If the distance from a shaker object is greater than this,
        /// the Shake() command will be ignored.
        /// </summary>
        [Tooltip("If the distance from a shaker object is greater than this, the Shake() command will be ignored.")]
        public float minDistanceToShake;

        /// <summary>
        /// This controls the magnitude of the sine function
        /// over the distance from the shaker object.
        /// </summary>
        [Tooltip("This controls the magnitude of the sine function over the distance from the shaker object.")]
        public AnimationCurve shakeFalloff;

        /// <summary>
        /// Sine frequency when Start() is called.
        /// </summary>
        [Tooltip("Sine frequency when Start() is called")]
        public Vector3 startFrequencies;

        /// <summary>
        /// Frequency will be reduced over the length of the shake.
        /// </summary>
        [Tooltip("Frequency will be reduced over the length of the shake")]
        public Vector3 frequencyReduce;

        /// <summary>
        /// Speed at which to return to normal after shaking completes
        /// </summary>
        [Tooltip("Speed at which to return to normal after shaking completes")]
        public float shakeEndAmplitudeReduce;

        /// <summary>
        /// The current state of the camera shake object.
        /// </summary>
        private ShakeState shakeState;

        /// <summary>
        /// Constant-time-updated sine functions
        /// </summary>
        private SinePhase[] sinePhases;

        /// <summary>
        /// Impulse state, if any, WILL bypass the ShakeState
        /// </summary>
        private float impulseAmplitude;
        private float impulseSpeed;

        void Start() {
            // One phase per axis: index i pairs startFrequencies[i], frequencyReduce[i] and
            // shake[i], so the length must stay 3. Shake must not be called before this Start
            // runs.
            sinePhases = new SinePhase[3];
            shakeState = ShakeState.DORMANT;
        }

        /// <summary>
        /// Tells the camera to start shaking. Shake amplitude
        /// is determined by position and shakeFalloff curve.
        /// Will be ignored if out of shake range.
        /// </summary>
        /// <param name="position">Position.</param>
        /// <param name="amplitude">Amplitude.</param>
        public void Shake(Vector3 position, float amplitude) {
            float distance = Vector3.Distance(transform.position, position);
            // This field acts as a maximum distance; beyond it the call is ignored.
            if (distance > minDistanceToShake)
                return;
            // The curve is sampled at the world distance. A curve value of 0.5 at distance 4 with
            // amplitude 2 gives 1.
            float fallof = shakeFalloff.Evaluate(distance) * amplitude;
            Shake(fallof);
        }

        public void Impulse(float amplitude, float speed) {
            impulseAmplitude = amplitude;
            impulseSpeed = speed;
        }

        /// <summary>
        /// Shake with the specified amplitude.
        /// </summary>
        /// <param name="amplitude">Amplitude.</param>
        public void Shake(float amplitude) {
            // Calling this mid-shake, even while ending, restarts every phase at startFrequencies.
            shakeState = ShakeState.SHAKING;
            for (int i = 0; i < sinePhases.Length; i++)
                sinePhases[i] = new SinePhase(amplitude, startFrequencies[i]);
        }

        private void UpdateImpulse() {
            // The impulse runs whatever the shake state is, and it pushes along the current
            // forward axis.
            transform.position += transform.forward * impulseAmplitude;
            // Decays by the fraction impulseSpeed*deltaTime each frame. Amplitude 1, speed 5 and
            // deltaTime 0.02 leave 0.9; a product of 1 or more zeroes it.
            impulseAmplitude = Mathf.Lerp(impulseAmplitude, 0, impulseSpeed * Time.deltaTime);
        }

        public void LateUpdate() {
            // At 0.1 or below, the leftover impulse is neither applied nor decayed.
            if (impulseAmplitude > .1f)
                UpdateImpulse();
            switch (shakeState) {
                case ShakeState.DORMANT:
                    return;
                case ShakeState.SHAKING:
                    ShakeUpdate();
                    return;
                case ShakeState.ENDING:
                    EndShakeUpdate();
                    return;
            }
        }

        // Is shaking, updates shaking behavior, moves transform
        private void ShakeUpdate() {

            // Move transform
            ShakeCamera();

            // Update sines
            for (int i = 0; i < sinePhases.Length; i++) {
                // Frequency falls linearly per second on each axis. Starting at 20 and dropping 10
                // per second, it goes under 1 after 1.9 s, and once all axes are under 1 the shake
                // starts ending. An axis with zero reduce and a start of 1 or more keeps it
                // shaking.
                float newFreq = Mathf.MoveTowards(sinePhases[i].GetFrequency(), 0, frequencyReduce[i] * Time.deltaTime);
                sinePhases[i].SetNewFrequency(newFreq, Time.time);
            }

            // Check for switching to ending state
            if (sinePhases.All(sinePhase => sinePhase.GetFrequency() < 1))
                shakeState = ShakeState.ENDING;
        }

        // Is ending, fades out the amplitude, moves transform
        private void EndShakeUpdate() {

            // Move transform
            ShakeCamera();

            // Modify Sine
            foreach (SinePhase sinePhase in sinePhases) {
                // SmoothStep with a small t removes a small part each frame: amplitude 1 with t
                // 0.1 becomes 0.972. The shake goes dormant once every axis is under 0.01.
                float newAmp = Mathf.SmoothStep(sinePhase.GetAmplitude(), 0, shakeEndAmplitudeReduce * Time.deltaTime);
                sinePhase.SetNewAmplitude(newAmp);
            }

            // Check for switching to dormant state - end of shake
            if (sinePhases.All(sinePhase => sinePhase.GetAmplitude() < .01f))
                shakeState = ShakeState.DORMANT;
        }

        // Alters the camera based on sine functions
        private void ShakeCamera() {
            Vector3 shake = Vector3.zero;
            for (int i = 0; i < sinePhases.Length; i++) {
                shake[i] = sinePhases[i].Evaluate(Time.time);
            }
            // The offset is added to the current position, not to a stored base position.
            transform.position += shake;
        }

        /// <summary>
        /// The ene state to control shaking behavior.
        /// </summary>
        private enum ShakeState {
            DORMANT, SHAKING, ENDING
        }
    }
}
