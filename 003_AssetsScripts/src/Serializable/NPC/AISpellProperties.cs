/*
 * Editor-configured description of one NPC spell. An enum selector picks which of several aim
 * strategies is active, and the selector attributes make the inspector show only the matching
 * field. GetAI returns that selected strategy as the shared SpellAI base, which callers then
 * drive. The record also carries transitions, an extra delay between casts, a telegraph flag and
 * the elements the spell is built from.
 */
using System;
using Assets.Scripts.Other.SelectorSystem;
using Assets.Scripts.Other.Spells.Definition;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC {
	[Serializable]
	[SelectableSerializable]
	public class AISpellProperties {
		public string name = "For reference only";

		/// <summary>
		/// This value decides both which field the inspector shows and which strategy GetAI
		/// returns, so the enum and the fields must stay in step.
		/// </summary>
		[Selector] public AITypeName AITypeName;

		[ShowOnSelection(AITypeName.DO_NOTHING)]
		[Tooltip("Do not cast any spells")]
		public SpellAISystem.SpellAITypes.DoNothing doNothing;

		[ShowOnSelection(AITypeName.DIRECT_AIM)]
		[Tooltip("Aim directly at target to cast")]
		public SpellAISystem.SpellAITypes.DirectAim DirectAim;

		[ShowOnSelection(AITypeName.PREDICTIVE_AIM)]
		[Tooltip("Use the targets velocity vector to predict its future location, and cast there")]
		public SpellAISystem.SpellAITypes.PredictiveAim PredictiveAim;
		
		[ShowOnSelection(AITypeName.THROW)]
		[EndOfGroup]
		[Tooltip("Cast as if the projectile would travel in an arc. " +
		         "Uses PredictiveAim to calculate where the arc should end")]
		public SpellAISystem.SpellAITypes.Throw Throw;
		
		[ShowOnSelection(AITypeName.AIM_BETWEEN)]
		[Tooltip("Aim between the caster and target")]
		public SpellAISystem.SpellAITypes.AimBetween AimBetween;
		
		[Tooltip("When to change from ")]
		public SpellAISystem.Transition[] transitions;
		
		[Tooltip("Extra time to be added between casts")]
		public float additionalRepeatDelay;
		
		/// <summary>
		/// NPCs can telegraph their casts using horn effects or a similar effect
		/// </summary>
		[Tooltip("NPCs can telegraph their casts using horn effects or a similar effect")]
		public bool telegraph = true;

		/// <summary>
		/// The names of ell elements to be combined to make this spell
		/// </summary>
		[Tooltip("The names of ell elements to be combined to make this spell")]
		public ElementDefinition[] elementNames;

		/// <summary>
		/// Only the field matching AITypeName is returned; the other fields stay serialized but
		/// unused. An enum value with no case throws ArgumentOutOfRangeException.
		/// </summary>
		public SpellAISystem.SpellAI GetAI() {
			switch (AITypeName) {
				case AITypeName.DO_NOTHING:
					return doNothing;
				case AITypeName.DIRECT_AIM:
					return DirectAim;
				case AITypeName.PREDICTIVE_AIM:
					return PredictiveAim;
				case AITypeName.THROW:
					return Throw;
				case AITypeName.AIM_BETWEEN:
					return AimBetween;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
