using System;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem.ConditionTypes {
	[Serializable]
	[SelectableSerializable]
	public class TargetNotMoving : Condition {
		/// <summary>
		/// target will only be considered not moving if it has been still for this long
		/// </summary>
		[Tooltip("target will only be considered not moving " +
		         "if it has been still for this long")]
		public float timeToBeStill = 2f;
		
		/// <summary>
		/// target will still be considered still if it moves less than this amount
		/// </summary>
		[Tooltip("target will still be considered still if it moves " +
		         "less than this amount")]
		public float maxMovePerSecondToBeStill = .2f;

		private Vector3 previousPosition;
		private GameObject currentTarget;
		private float timeStill;
		private bool notMoving;
		
		protected override void Start() {
			
		}

		protected override void Update() {
			// Nothing is tracked until Evaluate first supplies a target.
			if (currentTarget == null) {
				return;
			}
			
			// This is speed in units per second. For example, moving 0.004 in 0.02 s gives 0.2,
			// which does not exceed the default limit, so it still counts as still.
			var distance = Vector3.Distance(previousPosition, currentTarget.transform.position) / Time.deltaTime;
			previousPosition = currentTarget.transform.position;

			if (distance > maxMovePerSecondToBeStill) {
				timeStill = 0f;
			}

			// After a reset, this frame's time is still added, so stillness counts from the reset
			// frame.
			timeStill += Time.deltaTime;

			notMoving = timeStill > timeToBeStill;
		}

		protected override bool Evaluate(GameObject target) {
			// Switching targets clears stillness, so time spent still by the previous target never
			// carries over.
			if (currentTarget != target) {
				ResetTarget(target);
			}

			return notMoving;
		}

		private void ResetTarget(GameObject newTarget) {
			previousPosition = newTarget.transform.position;
			timeStill = 0f;
			notMoving = false;
			currentTarget = newTarget;
		}
	}
}
