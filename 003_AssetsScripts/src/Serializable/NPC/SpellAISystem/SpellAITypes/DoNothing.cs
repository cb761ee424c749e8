/*
 * Strategy whose hooks are all empty, so it never calls ExecuteSpell and an NPC using it never
 * casts.
 */
using System;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem.SpellAITypes {
	[Serializable]
	[SelectableSerializable]
	public class DoNothing : SpellAI {
		protected override void Start() {
		}

		protected override void ExecuteSingleCast(GameObject target) {
		}

		protected override void UpdateAttackPosition(GameObject target) {
		}
	}
}
