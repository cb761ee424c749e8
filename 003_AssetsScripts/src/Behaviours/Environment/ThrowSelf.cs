using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;

/// <summary>
/// Causes the holding GameObject to utilize its rigidbody's initial velocity when called
/// </summary>

namespace Assets.Scripts.Behaviours.Environment
{
    [RequireComponent(typeof(Rigidbody))]
    public class ThrowSelf : MonoBehaviour
    {
        /// <summary>
        /// Determines the direction the GameObject will be thrown
        /// </summary>
        public Vector3 throwDirection = Vector3.up;

        public float coneRandomness = 0f;

        /// <summary>
        /// Determines the range of force that will be applied to the GameObject when thrown
        /// </summary>
        public MinMaxSlider throwForce;

        private Rigidbody body;

        private void Awake()
        {
            body = GetComponent<Rigidbody>();
        }

        /// <summary>
        /// Throws the GameObject in the specified direction with a force between the minimum and maximum specified
        /// </summary>
        public void Throw()
        {
            // Must come first: velocity set on a kinematic body does not move it.
            body.isKinematic = false;

            float velocity = throwForce.Random();

            // Passed inverted, so coneRandomness 0 hands RandomizeDirection a 1.
            var direction = throwDirection.RandomizeDirection(1 - coneRandomness);
            // The slider value is used directly as speed, so mass does not change the throw.
            body.velocity = direction * velocity;
        }
    }
}
