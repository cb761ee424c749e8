/*
 * Drives a RAIN AI toward its move target by turning its yaw toward the next waypoint at a capped
 * rate and stepping along its current facing, so the body curves rather than sliding straight at
 * the point. Move returns true once arrived and false while still moving, and calls SteeringMove
 * for one turn-then-step; ControllerMove and Rotate are virtual so a subclass can redirect the
 * motion.
 */
using RAIN.Core;
using RAIN.Motion;
using RAIN.Navigation;
using RAIN.Serialization;
using Assets.Scripts.Other.Utilities;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Assets.Scripts.Other.RainMotors {

    [RAINSerializableClass]
    public class SteeringMotor : BasicMotor {

        private MoveLookTarget cachedMoveTarget;
        
        public override bool Move() {
            AI.Navigator.pathTarget = MoveTarget;

            if (IsAt(MoveTarget)) {
                return true;
            }

            cachedMoveTarget = AI.Navigator.GetNextPathWaypoint(Allow3DMovement, AllowOffGraphMovement, cachedMoveTarget);

            // Without off-graph movement, a missing or invalid path, or a complete path whose last
            // waypoint is already reached, counts as arrival; a partial path keeps moving.
            if (!AllowOffGraphMovement && !AI.Navigator.IsPathfinding) {
                if (AI.Navigator.CurrentPath == null || !AI.Navigator.CurrentPath.IsValid ||
                    (!AI.Navigator.CurrentPath.IsPartial && IsAt(AI.Navigator.CurrentPath.GetWaypointPosition(AI.Navigator.CurrentPath.WaypointCount - 1)))) {
                    return true;
                }
            }

            if (cachedMoveTarget.IsValid) {
                GoodTarget.VectorTarget = cachedMoveTarget.Position;
                SteeringMove(cachedMoveTarget.Position);
            }
            else if (!AllowOffGraphMovement) {
                // With no usable waypoint and off-graph movement forbidden, it heads for the last
                // good waypoint instead.
                SteeringMove(GoodTarget.Position);
            }
            else {
                SteeringMove(MoveTarget.Position);
            }

            return false;
        }


        private void SteeringMove(Vector3 target) {
            Rotate(GameMath.FlatAngleToPosition(AI.Kinematic.Position, target));
            ControllerMove(AI.Kinematic.Forward * Speed * Time.deltaTime);
        }

        protected virtual void ControllerMove(Vector3 move) {
            AI.Kinematic.Position += move;
        }

        protected virtual void Rotate(float aim)
        {
            // Yaw changes by at most RotationSpeed times frame time, the short way round; at 90
            // degrees per second and 0.02 seconds that is 1.8 degrees.
            float maxDelta = RotationSpeed * Time.deltaTime;
            float newYRotation = Mathf.MoveTowardsAngle(AI.Kinematic.Orientation.y, aim, maxDelta);
            Vector3 before = AI.Kinematic.Orientation;
            Vector3 after = new Vector3(before.x, newYRotation, before.z);
            AI.Kinematic.Orientation = after;
        }

    }
}
