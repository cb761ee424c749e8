/*
 * Base for per-frame character motions: a caller runs Constructor once, BeginExecute at the start
 * of each motion, then Execute every frame with the elapsed time, and subclasses scale their
 * effect by GetMultipliers.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Serializable.CharacterUtils {
	[Serializable]
	public abstract class MotionType {
		public bool enable;
		public float multiplier;

		private float secondaryMultiplier;
	

		public abstract void Constructor(GameObject gameObject);
	
		public void BeginExecute() {
			// This resets scaling left over from a previous run, so SetSecondaryMultiplier only
			// lasts if it is called after BeginExecute.
			secondaryMultiplier = 1f;
			BeginExecuteProtected();
		}
		
		public void Execute(float time) {
			if (enable) {
				ExecuteProtected(time);
			}
		}

		public void SetSecondaryMultiplier(float mult) {
			secondaryMultiplier = mult;
		}

		protected float GetMultipliers() {
			return multiplier * secondaryMultiplier;
		}
		
		protected abstract void BeginExecuteProtected();
		protected abstract void ExecuteProtected(float time);
	}
}
