/*
 * Aims at a point a fixed distance from the spell source toward the target, dropped onto whatever
 * surface lies below it. This is done both for the first cast and for each re-aim during a held
 * cast.
 */
using System;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem.SpellAITypes {
	[Serializable]
	[SelectableSerializable]
	public class AimBetween : SpellAI {
		/// <summary>
		/// Distance towards the target the spell should go
		/// </summary>
		[Tooltip("Distance towards the target the spell should go")]
		public float distanceTowards = 1f;
		
		protected override void Start() {
			
		}

		protected override void ExecuteSingleCast(GameObject target) {
			var source = magic.spellSourcePosition.position;
			// MoveTowards never passes the target, so a target 0.5 away with distanceTowards 1 is
			// aimed at directly.
			var attackPosition = Vector3.MoveTowards(source, target.transform.position, distanceTowards);
			
			if (Physics.Raycast(attackPosition, Vector3.down, out var hit)) {
				attackPosition = hit.point;
			}
			
			ExecuteSpell(attackPosition, 0f);
		}

		protected override void UpdateAttackPosition(GameObject target) {
			var source = magic.spellSourcePosition.position;
			var attackPosition = Vector3.MoveTowards(source, target.transform.position, distanceTowards);
			
			if (Physics.Raycast(attackPosition, Vector3.down, out var hit)) {
				attackPosition = hit.point;
			}
			
			SetAttackPosition(attackPosition);
		}
	}
}
