using Assets.Scripts.Other.Attributes;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Helpers
{
	/// <summary>
	/// Allows AI to predict the future position of this object
	/// </summary>
    [MonoDoc("Allows AI to predict the future position of this object")]
    public class MotionPredictor : MonoBehaviour
    {
        [Tooltip("Time interval to poll position and rotation. Smaller values will result in more accurate but jerky movement.")]
        public float samplePeriod;

        [Tooltip("The transform that will be monitored. If left null, the gameObject transform will be used")]
        public Transform targetTransform;

        [Tooltip("If true, transform.localPosition will be used instead of transform.position")]
        public bool local;

        /// <summary>
        /// The average movement per second over the last sample period.
        /// </summary>
        public Vector3 AverageMovePerSecond { get; private set; }

        /// <summary>
        /// The horizontal (x and z) part of the average movement per second.
        /// </summary>
        public Vector2 AverageFlatMovePerSecond { get; private set; }

        /// <summary>
        /// The average axis which the character turns around.
        /// </summary>
        public Vector3 AverageRotateAxis { get; private set; }

        /// <summary>
        /// The average angle in degrees per second that the character turns.
        /// </summary>
        public float AverageRotatePerSecond { get; private set; }

        /// <summary>
        /// True when there are velocity and angular velocity predictions for the subject.
        /// </summary>
        public bool PredictionsReady { get; private set; }

        void OnEnable()
        {
            // Resolved before StartCoroutine, because Sample runs up to its first yield inside
            // that call and reads targetTransform at once.
            if (targetTransform == null)
            {
                targetTransform = transform;
            }

            StartCoroutine(Sample());
            // These resets cannot overwrite a sample, because Sample writes results only after its
            // first wait.
            AverageMovePerSecond = Vector3.zero;
            AverageFlatMovePerSecond = Vector2.zero;
            AverageRotateAxis = Vector3.up;
        }

        /// <summary>
        /// Each pass measures one sample period. Results are divided by the time that actually
        /// elapsed, since the wait can overshoot. For example, 0.216 s elapsed for a 0.2 s period.
        /// </summary>
        private IEnumerator Sample()
        {
            while (true)
            {
                Vector3 startPosition = local ? targetTransform.localPosition : targetTransform.position;
                Quaternion startRotation = local ? targetTransform.localRotation : targetTransform.rotation;
                float start = Time.time;
                yield return new WaitForSeconds(samplePeriod);
                float deltaTime = Time.time - start;

                Vector3 changePosition = local ? (targetTransform.localPosition - startPosition) : (targetTransform.position - startPosition);
                AverageMovePerSecond = changePosition / deltaTime;
                Quaternion curRot = local ? targetTransform.localRotation : targetTransform.rotation;
                CalculateAngularVelocity(startRotation, curRot, deltaTime);
                PredictionsReady = true;
                // World x and z map to the Vector2's x and y.
                AverageFlatMovePerSecond = new Vector2(AverageMovePerSecond.x, AverageMovePerSecond.z);
            }
        }

        private void CalculateAngularVelocity(Quaternion start, Quaternion end, float time)
        {
            // The rotation that carries start to end.
            Quaternion relative = end * Quaternion.Inverse(start);
            float angle;
            Vector3 axis;
            relative.ToAngleAxis(out angle, out axis);

            // ToAngleAxis returns 0 to 360. Mapping the upper half to negative gives the shorter,
            // signed turn, so 350° becomes -10°.
            if (angle > 180)
            {
                angle -= 360;
            }

            // The modulo is applied to the rate, not the angle. 90° over 0.2 s is 450 per second,
            // which reads as 90.
            AverageRotatePerSecond = angle / time % 360;
            AverageRotateAxis = axis;
        }
    }
}
