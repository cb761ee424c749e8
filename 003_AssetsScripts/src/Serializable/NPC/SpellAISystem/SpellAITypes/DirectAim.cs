/*
 * Aims at the target's current position, both when the cast begins and on every re-aim while it is
 * held, with no lead or offset.
 */
using System;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem.SpellAITypes {
	[Serializable]
	[SelectableSerializable]
	public class DirectAim : SpellAI {
		protected override void Start() {
			
		}

		protected override void ExecuteSingleCast(GameObject target) {
			ExecuteSpell(target.transform.position, 0f);
		}

		protected override void UpdateAttackPosition(GameObject target) {
			SetAttackPosition(target.transform.position);
		}
	}
}
