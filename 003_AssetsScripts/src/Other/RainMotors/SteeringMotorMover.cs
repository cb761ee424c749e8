/*
 * A SteeringMotor whose per-frame step goes to the body's CharacterMover instead of straight into
 * the kinematic position. ControllerMove only stores the step; ApplyMotionTransforms sets the
 * rotation, hands the stored step to the mover and clears it.
 */
using Assets.Scripts.Behaviours.Utilities;
using RAIN.Serialization;
using UnityEngine;
using Time = UnityEngine.Time;

namespace Assets.Scripts.Other.RainMotors {

    [RAINSerializableClass]
    public class SteeringMotorMover : SteeringMotor
    {
        private CharacterMover mover;
        private Vector3 currentMove;

        public override void AIInit() {
            base.AIInit();
            mover = AI.Body.GetComponent<CharacterMover>();
        }

        public override void ApplyMotionTransforms()
        {
            AI.Kinematic.UpdateTransformData(AI.DeltaTime);
            AI.Body.transform.rotation = Quaternion.Euler(AI.Kinematic.Orientation);
            mover.AddMove(currentMove);
            // Cleared so a frame without a new step adds no motion.
            currentMove = Vector3.zero;
        }

        protected override void ControllerMove(Vector3 move) {
            currentMove = move;
        }
    }
}
