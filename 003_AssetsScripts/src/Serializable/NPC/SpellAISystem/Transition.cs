/*
 * Groups condition managers that must all pass. Start and update are forwarded to each one, and
 * Evaluate is true only when every condition holds for the target, which is also the case for an
 * empty array.
 */
using System;
using System.Linq;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem {
	[Serializable]
	[SelectableSerializable]
	public class Transition {
		public string name = "description";
		
		public ConditionManager[] conditions;

		public void StartTransition(GameObject body) {
			foreach (var condition in conditions) {
				condition.StartConditionManager(body);
			}
		}

		public void UpdateTransition() {
			foreach (var condition in conditions) {
				condition.UpdateConditionManager();
			}
		}

		public bool Evaluate(GameObject target) {
			return conditions.All(condition => condition.Evaluate(target));
		}
	}
}
