/*
 * Spins an object about one axis at spinSpeed degrees per second and bobs it along one axis with a
 * sine wave, both driven from Update. Start turns the chosen Axis values into Vector3 component
 * indices, and it can randomise the starting angle and the bob phase so that copies don't move in
 * step.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Environment
{
    [MonoDoc("Make an object spin and bob around the x, y, or z axis.\nWarning: Axis values can not be changed during play.")]
    public class BobSpin : MonoBehaviour
    {
        [Header("Axis Rotation")]
        public bool spin = true;

        public bool randomStart = true;
        public Axis spinAxis = Axis.Y;
        public float spinSpeed = 360;

        [Header("Sine Bobbing")]
        public bool bob = true;

        public bool randomSineSeed = true;
        public Axis bobAxis = Axis.Y;
        public float bobSpeed = 1;
        public float bobAmplitude = 1;

        private int spinAxisIndex;
        private int bobAxisIndex;

        private float sineSeed;

        private void Start()
        {
            // Axis is used directly as a Vector3 index, so its values must be 0, 1 or 2 (x, y, z);
            // they are read only here.
            spinAxisIndex = (int) spinAxis;
            bobAxisIndex = (int) bobAxis;

            if (randomSineSeed)
                sineSeed = Random.Range(1f, 99999f);

            if (randomStart)
                Spin(Random.Range(1f, 9999f));
        }

        private void Update()
        {
            if (spin)
                Spin(Time.deltaTime);

            if (bob)
                Bob();
        }

        private void Spin(float delta)
        {
            var angles = spinSpeed * delta;
            var eulers = transform.eulerAngles;
            eulers[spinAxisIndex] += angles;
            if (spinAxisIndex == 0) // a read-back X angle stays within +-90, so turn the transform instead
                transform.Rotate(angles, 0, 0);
            else
                transform.eulerAngles = eulers;
        }

        private void Bob()
        {
            // The sine gives a per-frame step, not a position, so the object swings about
            // ±bobAmplitude / bobSpeed around a centre: amplitude 1 with speed 2 swings about
            // ±0.5.
            float sineFactor = Mathf.Sin(sineSeed + Time.time * bobSpeed);
            sineFactor *= bobAmplitude * Time.deltaTime;
            var position = transform.position;
            position[bobAxisIndex] += sineFactor;
            transform.position = position;
        }
    }
}
