/*
 * Wraps one selectable condition. The condition enum picks which serialized condition is active,
 * and StartConditionManager caches it and starts it with the body. Later update and evaluate calls
 * go to that cached instance, with the result optionally inverted.
 */
using System;
using Assets.Scripts.Other.SelectorSystem;
using Assets.Scripts.Serializable.NPC.SpellAISystem.ConditionTypes;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem {
	[Serializable]
	[SelectableSerializable]
	public class ConditionManager {
		/// <summary>
		/// Whether this calculated value should be inverted.
		/// A condition must always be true to pass, so
		/// if a condition should be false to pass, set
		/// this to true.
		/// </summary>
		public bool invert;
	
		[Selector]
		public ConditionName condition;

		[ShowOnSelection(ConditionName.TARGET_WITHIN_RANGE)]
		public TargetWithinRange targetWithinRange;
		
		[ShowOnSelection(ConditionName.TARGET_NOT_MOVING)]
		public TargetNotMoving targetNotMoving;

		[ShowOnSelection(ConditionName.CAN_SEE_TARGET)]
		[EndOfGroup]
		public CanSeeTarget canSeeTarget;

		private Condition selectedCondition;

		/// <summary>
		/// This must run before UpdateConditionManager or Evaluate, since both use
		/// selectedCondition, which is null until it is set here.
		/// </summary>
		public void StartConditionManager(GameObject body) {
			selectedCondition = GetSelectedCondition();
			selectedCondition.StartCondition(body);
		}
	
		public void UpdateConditionManager() {
			selectedCondition.UpdateCondition();
		}

		public bool Evaluate(GameObject target) {
			var value = selectedCondition.EvaluateCondition(target);
			// For example, a within-range check that returns true yields false when invert is set.
			value = invert ? !value : value;

			return value;
		}

		/// <summary>
		/// An unknown enum value throws instead of leaving no condition selected.
		/// </summary>
		private Condition GetSelectedCondition() {
			switch (condition) {
				case ConditionName.TARGET_WITHIN_RANGE:
					return targetWithinRange;
				case ConditionName.TARGET_NOT_MOVING:
					return targetNotMoving;
				case ConditionName.CAN_SEE_TARGET:
					return canSeeTarget;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public string name = "description";
	}
}
