/*
 * Leads the target. It estimates how long the spell needs to cover the distance to the target,
 * then aims where the target's MotionPredictor average velocity says the target will be by then.
 * The same prediction runs for the first cast and for each re-aim.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.SelectorSystem;
using RAIN.Entities;
using UnityEngine;
using Logger = Assets.Scripts.Other.Application.Logging.Logger;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem.SpellAITypes {
	[Serializable]
	[SelectableSerializable]
	public class PredictiveAim : SpellAI {
		
		[Selector]
		[Tooltip("Spell velocity is required for calculations. Where should this value come from?")]
		public SpellVelocitySource getVelocityFrom;
		
		[ShowOnSelection(SpellVelocitySource.STATIC_VALUE)]
		[EndOfGroup]
		public float velocityStaticValue;
		
		private MotionPredictor predictor;
		private Transform gotTarget;

		public void PositionPrediction(Transform target) {
			if (gotTarget == null || gotTarget != target) {
				ResetTarget(target);
			}

			var velocity = GetVelocity();
			
			var distance = Vector3.Distance(target.position, thisGameObject.transform.position);
			
			// A target 12 away and a spell velocity of 6 give 2 s, so an average move of (1,0,0)
			// per second shifts the aim by 2 along x.
			var time = distance / velocity;

			// Without a predictor, the aim falls back to the target's current position.
			var move = predictor != null ? predictor.AverageMovePerSecond * time : Vector3.zero;

			var position = target.position + move;

			ExecuteSpell(position, 0f);
			// During a held cast ExecuteSpell returns early, so this line is what updates the aim.
			SetAttackPosition(position);
		}
		
		protected override void Start() {
		}

		protected override void ExecuteSingleCast(GameObject target) {
			PositionPrediction(target.transform);
		}

		protected override void UpdateAttackPosition(GameObject target) {
			PositionPrediction(target.transform);
		}

		[SuppressMessage("ReSharper", "SwitchStatementMissingSomeCases")]
		private float GetVelocity() {
			switch (getVelocityFrom) {
				case SpellVelocitySource.CURRENT_SPELL_PROPERTIES:
					return GetCurrentSpellProperties().Velocity;
				case SpellVelocitySource.STATIC_VALUE:
					return velocityStaticValue;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private void ResetTarget(Transform newTarget) {
			gotTarget = newTarget;
			// The predictor is looked up on the entity's form, reached through the target's
			// EntityRig, not on the target transform itself.
			predictor = newTarget.GetComponent<EntityRig>().Entity.Form.GetComponent<MotionPredictor>();

			if (predictor == null) {
				Logger.Error("No predictor found on " + newTarget.name);
			}
		}
	}
}
