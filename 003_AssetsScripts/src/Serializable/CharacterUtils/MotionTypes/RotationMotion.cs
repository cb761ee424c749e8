/*
 * Turns the character each frame by per-axis angular speeds read from three curves at the elapsed
 * time, and applies them directly to the transform's Euler angles rather than through a mover.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Serializable.CharacterUtils.MotionTypes {
	[Serializable]
	public class RotationMotion : MotionType {
		public AnimationCurve x;
		public AnimationCurve y;
		public AnimationCurve z;
		
		private Transform transform;
		
		public override void Constructor(GameObject gameObject) {
			transform = gameObject.transform;
		}

		protected override void BeginExecuteProtected() {
			
		}

		protected override void ExecuteProtected(float time) {
			// Each curve gives degrees per second for its axis, scaled by frame time and the
			// multipliers.
			var rot = Evaluate(time) * Time.deltaTime * GetMultipliers();
			transform.eulerAngles += rot;
		}

		private Vector3 Evaluate(float time) {
			float x = this.x.Evaluate(time);
			float y = this.y.Evaluate(time);
			float z = this.z.Evaluate(time);
		
			return new Vector3(x, y, z);
		}
	}
}
