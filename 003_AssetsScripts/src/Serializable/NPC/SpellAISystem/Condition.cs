/*
 * Base for NPC spell conditions: StartCondition stores the body and runs the subclass setup,
 * UpdateCondition is called each tick, and EvaluateCondition asks whether a target passes.
 */
using System;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem {
	[Serializable]
	[SelectableSerializable]
	public abstract class Condition {
		
		protected GameObject body;
		
		public void StartCondition(GameObject bodyObject) {
			body = bodyObject;
			Start();
		}

		public void UpdateCondition() {
			Update();
		}

		public bool EvaluateCondition(GameObject target) {
			return Evaluate(target);
		}
		
		protected abstract void Start();
		protected abstract void Update();
		protected abstract bool Evaluate(GameObject target);
	}
}
