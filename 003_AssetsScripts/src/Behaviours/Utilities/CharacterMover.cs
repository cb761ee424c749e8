using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Utilities {
    /// <summary>
    /// Sums the moves other components add during a frame and moves the CharacterController once, with gravity.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    [MonoDoc("Sums the moves other components add during a frame and moves the CharacterController once, with gravity.")]
    public class CharacterMover : MonoBehaviour {

        [Tooltip("Multiplier of Physics.gravity")]
        public float gravityMultiplier = 1f;

        [Tooltip("How quickly the vertical velocity is damped towards zero while floating")]
        public float floatDamping = 5f;

        /// <summary>
        /// Signed vertical velocity from gravity, negative when falling
        /// </summary>
        public float downwardVelocity { get; private set; }

        private CharacterController controller;
        private Vector3 move;

        private void Start() {
            controller = GetComponent<CharacterController>();
        }

        /// <summary>
        /// Adds a displacement (already scaled by deltaTime) to this frame's move
        /// </summary>
        public void AddMove(Vector3 displacement) {
            move += displacement;
        }

        /// <summary>
        /// Damps the vertical velocity towards zero. Called every frame while swimming.
        /// </summary>
        public void ReduceGravitationalVelocity() {
            downwardVelocity = Mathf.Lerp(downwardVelocity, 0f, floatDamping * Time.deltaTime);
        }

        private void LateUpdate() {
            if (controller.isGrounded && downwardVelocity < 0f) {
                downwardVelocity = 0f;
            }
            downwardVelocity += Physics.gravity.y * gravityMultiplier * Time.deltaTime;

            controller.Move(move + Vector3.up * downwardVelocity * Time.deltaTime);
            move = Vector3.zero;
        }
    }
}
