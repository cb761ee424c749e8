/*
 * Moves a RAIN AI body in ballistic hops. While moving, each update on the ground turns the body
 * toward the move target at turnSpeed. Once the body faces within facingAngleToJump and has been
 * grounded longer than landingCooldown, a velocity change computed for trajectoryAngle is added to
 * its Rigidbody. The jump aims at the working-memory object named targetName, optionally led by
 * its MotionPredictor and capped at maxDiatance. IsAt always returns false, so Move keeps moving
 * set until Stop clears it.
 */
using System;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Other.Utilities;
using RAIN.Core;
using RAIN.Motion;
using RAIN.Serialization;
using UnityEngine;

namespace Assets.Scripts.Other.RainMotors
{
    [RAINSerializableClass]
    public class HopMotor : RAINMotor
    {
        #region Inspector settings

        /// <summary>
        /// Speed at which the object will turn to face the target
        /// </summary>
        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public float turnSpeed;

        /// <summary>
        /// Angle to target at which it will initiate a jump.
        /// </summary>
        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public float facingAngleToJump;

        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public string targetName;

        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public float trajectoryAngle = 45;

        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public float landingCooldown;

        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public bool useTargetPrediction = true;

        [RAINSerializableField(Visibility = FieldVisibility.Show)]
        public float maxDiatance = 20f;

        #endregion

        private Transform transform;
        private Rigidbody rigidbody;

        private RayMidairTester midair;

        private bool moving;

        private Transform currentTarget;
        private MotionPredictor currentMotion;

        /// <summary>
        /// Returns early once transform is set, so repeated Start calls don't fetch the components
        /// again. The body needs a Rigidbody and a RayMidairTester, which later code uses without
        /// null checks.
        /// </summary>
        public override void Start()
        {
            if (transform != null)
            {
                return;
            }

            transform = AI.Body.transform;
            rigidbody = AI.Body.GetComponent<Rigidbody>();
            midair = AI.Body.GetComponent<RayMidairTester>();
        }

        public override void UpdateMotionTransforms()
        {
            if (moving)
            {
                TransformMove();
            }
        }

        /// <summary>
        /// Left empty because Rotate writes the transform directly and position changes come from
        /// physics forces.
        /// </summary>
        public override void ApplyMotionTransforms()
        {
            
        }

        public override bool MoveTo(Vector3 position)
        {
            MoveTarget.VectorTarget = position;
            return Move();
        }

        /// <summary>
        /// Since IsAt always returns false, this always sets moving and returns false.
        /// </summary>
        public override bool Move()
        {
            if (IsAt(MoveTarget))
            {
                moving = false;
                return true;
            }

            moving = true;

            return false;
        }

        /// <summary>
        /// Does nothing while midair, so the body neither turns nor jumps until it has landed.
        /// </summary>
        private void TransformMove()
        {
            if (midair.IsMidair)
            {
                return;
            }

            float angle = Rotate(GameMath.FlatAngleToPosition(transform.position, MoveTarget.Position));

            // Example: with facingAngleToJump 10 and landingCooldown 0.5, an angle of 4 and
            // GroundTime 0.8 pass both checks and the body jumps. The negated form also rejects
            // NaN values.
            if (!(angle < facingAngleToJump) || !(midair.GroundTime > landingCooldown))
            {
                return;
            }

            Jump();
        }

        private void Jump()
        {
            Vector3 pos = transform.position;
            Vector3 target = GetTargetPosition();
            Vector3 jump = GameMath.CalculateTrajectoryVector(pos, target, trajectoryAngle);

            // VelocityChange adds directly to velocity, ignoring mass.
            rigidbody.AddForce(jump, ForceMode.VelocityChange);
            midair.SetMidair(0.5f);
        }

        /// <summary>
        /// Re-reads the working-memory object on each jump. The MotionPredictor is fetched only
        /// when the target changes and prediction is on. With no target, it falls back to the move
        /// target without the distance cap.
        /// </summary>
        private Vector3 GetTargetPosition()
        {
            GameObject targetObject = AI.WorkingMemory.GetItem<GameObject>(targetName);
            Transform newTarget = targetObject != null ? targetObject.transform : null;

            if (currentTarget != newTarget)
            {
                currentTarget = newTarget;
                if (useTargetPrediction && currentTarget != null)
                {
                    currentMotion = currentTarget.GetComponent<MotionPredictor>();
                }
            }

            if (currentTarget==null)
            {
                return MoveTarget.Position;
            }

            Vector3 jump = GameMath.CalculateTrajectoryVector(transform.position, currentTarget.position, trajectoryAngle);
            float horDistance = Mathf.Sqrt(jump.x*jump.x + jump.z*jump.z);
            // Flight time is estimated as straight-line distance divided by horizontal launch
            // speed. Example: 10 m at 5 m/s horizontal gives 2 s, and a target moving 1.5 m/s adds
            // 3 m of lead.
            float flightTime = Vector3.Distance(transform.position, currentTarget.position) / horDistance;

            Vector3 avgVel = currentMotion != null ? currentMotion.AverageMovePerSecond : Vector3.zero;
            Vector3 targetPosition = currentTarget.position + avgVel*flightTime;

            // MoveTowards caps the aim point along the same line. Example: a point 30 m away with
            // maxDiatance 20 becomes one exactly 20 m away.
            if (Vector3.Distance(transform.position, targetPosition) > maxDiatance)
            {
                targetPosition = Vector3.MoveTowards(transform.position, targetPosition, maxDiatance);
            }

            return targetPosition;
        }

        /// <summary>
        /// Returns the absolute angle left before this frame's turn (0 to 180), so the jump check
        /// in TransformMove uses the pre-turn gap. Pitch and roll come from
        /// AI.Kinematic.Orientation, not from the transform.
        /// </summary>
        protected virtual float Rotate(float aim)
        {
            float rotationAmount = turnSpeed*Time.deltaTime;
            float deltaAngle = Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, aim));
            float turnAngle = Mathf.MoveTowardsAngle(transform.eulerAngles.y, aim, rotationAmount);
            Vector3 o = AI.Kinematic.Orientation;
            Vector3 orientation = new Vector3(o.x, turnAngle, o.z);

            transform.eulerAngles = orientation;

            return deltaAngle;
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

            moving = false;
        }

        public override bool IsAt(MoveLookTarget aTarget)
        {
            return false;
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
