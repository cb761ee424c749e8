/*
 * Decides whether the character stands on a slope from the contact normals its CharacterController
 * reports. OnControllerColliderHit collects the normals of each contact made while the controller
 * moves. The next Update picks the flattest of them, publishes its angle and downhill direction,
 * and clears the list for the following frame. OnSlope changes only after the new verdict has held
 * for several Updates in a row.
 */
using Assets.Scripts.Other.Attributes;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Helpers
{
    /// <summary>
    /// Tests is a character is on flat ground or a slope
    /// </summary>
    [MonoDoc("Tests is a character is on flat ground or a slope")]
    [NearObsolete("This tech will soon be done by defined layers instead of angle")]
    [RequireComponent(typeof(CharacterController))]
    public class FlatGroundTester : MonoBehaviour
    {
        public float flatGroundAngle = 35f;

        public int frameSmoothing;

        public bool OnSlope
        {
            get;
            private set;
        }

        public Vector3 SlopeDirection
        {
            get;
            private set;
        }

        public float SlopeAngle
        {
            get;
            private set;
        }

        private List<Vector3> hitNormals;

        private int frameCount;

        private void Start()
        {
            hitNormals = new List<Vector3>();
        }

        private void Update()
        {
            // determine if the current context normal is "flat"
            if (hitNormals.Count == 0)
            {
                // With no contacts the goal is flat ground, and SlopeAngle and SlopeDirection keep
                // their last values.
                UpdateOnSlope(false);
                return;
            }

            var nearestNormal = Vector3.down;
            var nearestAngle = 360f;

            foreach (var normal in hitNormals)
            {
                var angle = Vector3.Angle(Vector3.up, normal);

                if (angle >= nearestAngle)
                {
                    continue;
                }

                nearestNormal = normal;
                nearestAngle = angle;
            }

            UpdateOnSlope(nearestAngle > flatGroundAngle);

            SlopeAngle = nearestAngle;

            // Crossing with down gives a horizontal vector along the slope, and crossing that with
            // the normal gives the downhill direction in the surface, with length sin(angle): zero
            // on flat ground, 0.5 on a 30 degree slope.
            var tempCross = Vector3.Cross(nearestNormal, Vector3.down);
            SlopeDirection = Vector3.Cross(tempCross, nearestNormal);

            hitNormals.Clear();
        }

        private void UpdateOnSlope(bool onSlopeGoal)
        {
            if (onSlopeGoal == OnSlope)
            {
                frameCount = 0;
            }

            // Example with frameSmoothing 2: an agreeing Update leaves frameCount at 1, so a new
            // goal takes effect on its third consecutive Update.
            if (frameCount++ > frameSmoothing)
            {
                OnSlope = onSlopeGoal;
            }
        }

        void OnControllerColliderHit(ControllerColliderHit hit)
        {
            hitNormals.Add(hit.normal);
        }
    }
}
