/*
 * Moves a RAIN AI body forward at moveSpeed every update while easing its heading toward the move
 * target. UpdateMotionTransforms copies the body's transform into AI.Kinematic and steers.
 * ApplyMotionTransforms writes the kinematic position and orientation back to the body. When
 * within minDistance and continePastTarget is set, it locks its current heading and keeps going
 * that way until MoveTo receives a different position or Stop is called.
 */
using System;
using RAIN.Core;
using RAIN.Motion;
using RAIN.Serialization;
using UnityEngine;

namespace Assets.Scripts.Other.RainMotors
{
    [RAINSerializableClass]
    public class SerpentMotor : RAINMotor
    {

        #region Inspector settings

        /// <summary>
        /// Speed at which the object moves forward.
        /// </summary>
        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public float moveSpeed;

        /// <summary>
        /// Speed at which the object will turn to face the target
        /// </summary>
        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public float turnSpeed;

		[RAINSerializableField(Visibility = FieldVisibility.Show)]
		public bool continePastTarget=true;

        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public float minDistance;

        #endregion

        private Vector3 continueVector;
        private bool continuing;

        /// <summary>
        /// Syncs the kinematic state from the transform and zeroes velocities before steering, so
        /// motion comes only from TransformMove's direct position change.
        /// </summary>
        public override void UpdateMotionTransforms()
        {
            AI.Kinematic.Position = AI.Body.transform.position;
            AI.Kinematic.Orientation = AI.Body.transform.eulerAngles;
            AI.Kinematic.ResetVelocities();

            TransformMove();
        }

        public override void ApplyMotionTransforms()
        {
            AI.Kinematic.UpdateTransformData(AI.DeltaTime);
            AI.Body.transform.position = AI.Kinematic.Position;
            AI.Body.transform.eulerAngles = AI.Kinematic.Orientation;
        }

        public override bool MoveTo(Vector3 position)
        {
            // Only a changed target ends continuing; calling again with the same position keeps
            // the locked heading.
            if (MoveTarget.Position != position)
            {
                continuing = false;
            }
            MoveTarget.VectorTarget = position;
            return Move();
        }

        /// <summary>
        /// Reports arrival but doesn't halt anything; TransformMove runs every update regardless.
        /// </summary>
        public override bool Move()
        {
            return IsAt(MoveTarget);
        }

        private void TransformMove()
        {
            Vector3 lookVector = MoveTarget.Position-AI.Kinematic.Position;

            // && binds tighter than ||, so this reads as (at the target and continePastTarget) or
            // already continuing.
            if (IsAt(MoveTarget) && continePastTarget || continuing)
            {
                if (!continuing)
                {
                    continuing = true;
                    // The direction at the moment of arrival is captured once and reused on later
                    // frames.
                    continueVector = lookVector;
                }
            	lookVector = continueVector;
            }
            
            Quaternion targetRotation = Quaternion.LookRotation(lookVector);

            // Used as the Slerp fraction, which is clamped to [0,1]. Example: turnSpeed 2 at 0.02
            // s per frame turns 4% of the remaining angle each frame, easing as it closes in.
            float rotationAmount = turnSpeed*Time.deltaTime;

            AI.Kinematic.Orientation = Quaternion.Slerp(AI.Body.transform.rotation, targetRotation, rotationAmount).eulerAngles;
            // Forward motion never stops, even at the target.
            AI.Kinematic.Position += AI.Kinematic.Forward*moveSpeed*Time.deltaTime;
        }

        public override bool FaceAt(Vector3 position)
        {
            return true;
        }

        public override bool Face()
        {
            return true;
        }

        public override void Stop()
        {
            continuing = false;
        }

        public override bool IsAt(MoveLookTarget aTarget)
        {
            // A strict comparison, so a minDistance of 0 never counts as arrived.
            float distance = Vector3.Distance(AI.Kinematic.Position, aTarget.Position);
            bool _isAt = distance < minDistance;

            return _isAt;
        }

        public override bool IsAt(Vector3 aPosition)
        {
            throw new NotImplementedException();
        }

        public override bool IsFacing(MoveLookTarget aTarget)
        {
            throw new NotImplementedException();
        }

        public override bool IsFacing(Vector3 aPosition)
        {
            throw new NotImplementedException();
        }

        public override bool IsAtMoveTarget
        {
            get { throw new NotImplementedException(); }
        }

        public override bool IsFacingFaceTarget
        {
            get { throw new NotImplementedException(); }
        }
    }
}
