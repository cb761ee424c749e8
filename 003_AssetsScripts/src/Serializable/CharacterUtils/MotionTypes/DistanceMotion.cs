/*
 * Moves the character along its forward direction each frame, at a speed read from a curve at the
 * elapsed time, and hands each step to CharacterMover.AddMove instead of moving the transform
 * itself.
 */
using System;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Application.Logging;
using UnityEngine;
using Logger = Assets.Scripts.Other.Application.Logging.Logger;

namespace Assets.Scripts.Serializable.CharacterUtils.MotionTypes {
	[Serializable]
	public class DistanceMotion : MotionType {
		/// <summary>
		/// Even if the rotation changes, the move direction will stay straight
		/// </summary>
		[Tooltip("Even if the rotation changes, the move direction will stay straight")]
		public bool maintainMoveDirection;
		public AnimationCurve curve;

		private Transform transform;
		private CharacterMover characterMover;

		private Vector3 initialForeward;
	
		public override void Constructor(GameObject gameObject) {
			transform = gameObject.transform;
			characterMover = gameObject.GetComponent<CharacterMover>();

			if (characterMover == null) {
				Logger.Error("No CharacterMover found on object " + gameObject.name);
			}
		}

		protected override void BeginExecuteProtected() {
			// The facing is captured at the start so that maintainMoveDirection can keep moving
			// along it even while the character turns.
			initialForeward = transform.forward;
		}

		protected override void ExecuteProtected(float time) {
			// The curve value is a speed per second: a curve value of 4, a 0.02 s frame and
			// multipliers of 1.5 give a 0.12 step.
			var distance = curve.Evaluate(time) * Time.deltaTime * GetMultipliers();
	
			var direction = maintainMoveDirection ? initialForeward : transform.forward;
			var move = direction * distance;
			characterMover.AddMove(move);
		}
	}
}
