/*
 * Sets the particle emission rate each frame from the object's measured speed, clamped between the
 * configured minimum and maximum.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Effects
{
    [RequireComponent(typeof(ParticleSystem))]
    [MonoDoc("Adjusts the output of a particle system based on velocity.")]
    public class DustControl : MonoBehaviour
    {
        //EDITOR EDITABLE
        public float emissionMax = 35;
        public float emissionMin = 10;
        public float velocityMultiplier = 4;

        private ParticleSystem particles;
        private Vector3 previousPosition;

        void Start()
        {
            particles = GetComponent<ParticleSystem> ();
        }

        void Update()
        {
            Vector3 position = transform.position;
            // Speed is the distance moved since last frame, divided by frame time and scaled. For
            // example, 0.1 units in 0.02 s with multiplier 4 gives 20.
            float velocity = Vector3.Distance (position, previousPosition) * velocityMultiplier / Time.deltaTime;
            previousPosition = position;

            velocity = Mathf.Clamp (velocity, emissionMin, emissionMax);
            particles.emissionRate = velocity;
        }

    }

}
