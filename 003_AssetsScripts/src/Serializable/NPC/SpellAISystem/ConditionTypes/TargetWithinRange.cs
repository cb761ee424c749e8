/*
 * Passes when the distance from the body to the target lies strictly between min and max: with min
 * 2 and max 10, a distance of 5 passes and exactly 10 fails.
 */
using System;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem.ConditionTypes {
	[Serializable]
	[SelectableSerializable]
	public class TargetWithinRange : Condition {

		public float min;
		public float max;
		
		protected override void Start() {
		}

		protected override void Update() {
		}

		protected override bool Evaluate(GameObject target) {
			var distance = Vector3.Distance(body.transform.position, target.transform.position);
			return distance > min && distance < max;	
		}
	}
}
