/*
 * Base for NPC aiming strategies that drive a Magic component. StartSpellAI binds the object and
 * its Magic. SingleCast lets a subclass pick a target point and call ExecuteSpell, which begins a
 * cast and sets how long it is held. UpdateSpellAI must then run every frame: it re-aims at the
 * remembered target through UpdateAttackPosition and ends the cast once the hold time runs out.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Assets.Scripts.Behaviours.CharacterUtils.CharacterMagic;
using Assets.Scripts.Other.SelectorSystem;
using Assets.Scripts.Other.Spells.Property;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem {
	[Serializable]
	public abstract class SpellAI {

		/// <summary>
		/// How long this spell should be 'held down'
		/// 
		/// SUBCLASS_AI: time will be determined by the subclass
		/// SPELL_PROPERTIES: time will be determined by the spell's MAX_CONTINUOUS_CAST_TIME property
		/// SET_VALUE: time will be determined by a set value below
		/// </summary>
		[Selector]
		[Tooltip("How long this spell should be 'held down'\n\n" + 
		         "SUBCLASS_AI: time will be determined by the subclass\n" +
		         "SPELL_PROPERTIES: time will be determined by the spell's MAX_CONTINUOUS_CAST_TIME property\n" +
		         "SET_VALUE: time will be determined by a set value below")]
		public ContinuousTimeSource continuousTimeSource;
		
		[ShowOnSelection(ContinuousTimeSource.SPELL_PROPERTIES)]
		public float propertiesTimeValueMultiplier = 1f;
		[ShowOnSelection(ContinuousTimeSource.SET_VALUE)]
		[EndOfGroup]
		public float setTimeValue;
		
		protected GameObject thisGameObject;
		protected Magic magic;

		private bool currentlyCasting;
		/// <summary>
		/// Seconds left on the current held cast; UpdateSpellAI counts it down.
		/// </summary>
		private float castTimeRemaining;
		private Vector3 currentAttackPosition;
		private GameObject currentTarget;

		public void StartSpellAI(GameObject gameObject) {
			thisGameObject = gameObject;
			magic = gameObject.GetComponent<Magic>();
			
			Start();
		}
		
		public void UpdateSpellAI() {
			if (!currentlyCasting) {
				return;
			}

			if (castTimeRemaining <= 0f) {
				magic.CastEnd();
				currentlyCasting = false;
			}
			else {
				// With no remembered target, the last stored position is sent again.
				if (currentTarget != null) {
					UpdateAttackPosition(currentTarget);
				}
				
				magic.ContinuousCastPosition(currentAttackPosition);
			}

			castTimeRemaining -= Time.deltaTime;
		}
		
		public void SingleCast(GameObject target) {
			currentTarget = target;
			ExecuteSingleCast(target);
		}

		/// <summary>
		/// Stops the cast at once, without waiting for the remaining time.
		/// </summary>
		public void EndCastingEarly() {
			currentlyCasting = false;
			magic.CastEnd();
		}

		protected void ExecuteSpell(Vector3 position, float continuousTime) {
			// The call is ignored while a cast is running or the spell is not ready, so repeated
			// SingleCast calls do not restart a cast.
			if (currentlyCasting || !magic.SpellIsReadyToCast()) {
				return;
			}
            
			// The extra 0.01 s lets a zero hold time survive the first UpdateSpellAI tick, which
			// sends one continuous position before the next tick ends the cast.
			continuousTime = GetContinuousTime(continuousTime) + .01f;
            
			magic.CastBeginPosition(position);
			
			currentlyCasting = true;
			castTimeRemaining = continuousTime;
			currentAttackPosition = position;
		}

		protected void SetAttackPosition(Vector3 newPosition) {
			currentAttackPosition = newPosition;
		}

		protected FastAccessPropertyList GetCurrentSpellProperties() {
			return magic.GetSpellProperties();
		}

		/// <summary>
		/// With SPELL_PROPERTIES, a max continuous cast time of 2 and a multiplier of 1.5 give 3
		/// seconds. The subclass value is used only for SUBCLASS_AI.
		/// </summary>
		private float GetContinuousTime(float subclassAITime) {
			switch (continuousTimeSource) {
				case ContinuousTimeSource.SUBCLASS_AI:
					return subclassAITime;
				case ContinuousTimeSource.SPELL_PROPERTIES:
					var time = magic.GetSpellProperties().MaxContinuousCastTime;
					return time * propertiesTimeValueMultiplier;
				case ContinuousTimeSource.SET_VALUE:
					return setTimeValue;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		protected abstract void Start();

		protected abstract void ExecuteSingleCast(GameObject target);

		protected abstract void UpdateAttackPosition(GameObject target);
	}
}
