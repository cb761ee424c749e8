/*
 * Raises or lowers the character each frame by a vertical speed read from a curve at the elapsed
 * time, scaled by frame time and the motion's multipliers, and passes the step to CharacterMover.
 */
using System;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Application.Logging;
using UnityEngine;
using Logger = Assets.Scripts.Other.Application.Logging.Logger;

namespace Assets.Scripts.Serializable.CharacterUtils.MotionTypes {
	[Serializable]
	public class HeightMotion : MotionType {
		public AnimationCurve curve;
		
		private CharacterMover characterMover;

		public override void Constructor(GameObject gameObject) {
			characterMover = gameObject.GetComponent<CharacterMover>();

			if (characterMover == null) {
				Logger.Error("No CharacterMover found on object " + gameObject.name);
			}
		}

		/// <summary>
		/// Nothing is captured at the start, because the vertical step does not depend on the
		/// starting pose.
		/// </summary>
		protected override void BeginExecuteProtected() {
			
		}

		protected override void ExecuteProtected(float time) {
			var height = curve.Evaluate(time) * Time.deltaTime * GetMultipliers();
			var movement = new Vector3(0f, height, 0f);
			characterMover.AddMove(movement);
		}
	}
}
