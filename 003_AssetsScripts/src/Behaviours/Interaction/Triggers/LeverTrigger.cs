/*
 * Swings a lever about a pivot between two angles as its state flips; Toggle only changes state,
 * and Update eases a blend value toward -1 when state is true and +1 when false. Each frame
 * restores the pose recorded in Start and rotates by blend times toggleAngle, so rotation never
 * builds up from frame to frame.
 */
using Assets.Scripts.Other.Attributes;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    [MonoDoc("Triggers when a usable lever is used")]
    [SelectionBase]
    public class LeverTrigger : MonoBehaviour
    {
        public Transform pivot;
        public Vector3 axis;

        public float toggleAngle;
        public float toggleSpeed;

        public bool state;

        private Quaternion normalRotation;
        private Vector3 normalPosition;

        private float currentDelta;

        private void Start()
        {
            normalRotation = transform.rotation;
            normalPosition = transform.position;
            currentDelta = state ? -1 : 1;
            AbsoluteRotate(currentDelta);
        }

        private void Update()
        {
            var delta = state ? -1 : 1;

            if (Mathf.Abs(delta - currentDelta) < 0.001f) return;

            currentDelta =
                Mathf.Lerp(currentDelta, delta, toggleSpeed*Time.deltaTime);
            AbsoluteRotate(currentDelta);
        }

        private void AbsoluteRotate(float delta)
        {
            var destAngle = delta*toggleAngle;

            transform.rotation = normalRotation;
            transform.position = normalPosition;

            transform.RotateAround(pivot.position, axis, destAngle);
        }

        public void Toggle()
        {
            state = !state;
        }
    }
}
