/*
 * Casts as if lobbing a projectile. GameMath.CalculateTrajectoryVector gives the launch vector
 * from the NPC to the target at the set angle. The aim point lies along that vector's direction, a
 * fixed distance from the NPC.
 */
using System;
using Assets.Scripts.Other.SelectorSystem;
using Assets.Scripts.Other.Utilities;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem.SpellAITypes {
	[Serializable]
	[SelectableSerializable]
	public class Throw : SpellAI {
		
		public AnimationCurve castTimeOverVelocity;
		
		[Range(10f, 80f)]
		public float angle = 45f;
		
		/// <summary>
		/// Used to calculate a position from a direction vector.
		/// This value should not need to be changed.
		/// </summary>
		[Tooltip("Used to calculate a position from a direction vector. " +
		         "This value should not need to be changed.")]
		public float positionDistance = 20f;
		
		protected override void Start() {
		}

		protected override void ExecuteSingleCast(GameObject target) {
			var fireDirection = GameMath.CalculateTrajectoryVector(
				thisGameObject.transform.position,
				target.transform.position,
				angle
			);
			
			// The launch speed is the vector's length, and it selects the hold time through
			// castTimeOverVelocity.
			var velocity = fireDirection.magnitude;
			
			var position = CalculatePositionFromDirection(fireDirection, positionDistance);

			ExecuteSpell(position, castTimeOverVelocity.Evaluate(velocity));
		}

		protected override void UpdateAttackPosition(GameObject target) {
			var fireDirection = GameMath.CalculateTrajectoryVector(
				thisGameObject.transform.position,
				target.transform.position,
				angle
			);
			
			var position = CalculatePositionFromDirection(fireDirection, positionDistance);

			SetAttackPosition(position);
		}

		/// <summary>
		/// Only the direction is kept: a direction of (3,4,0) with a distance of 20 gives an offset
		/// of (12,16,0) from the NPC.
		/// </summary>
		private Vector3 CalculatePositionFromDirection(Vector3 direction, float distance) {
			var normal = direction.normalized;
			var offset = normal * distance;
			var position = thisGameObject.transform.position + offset;

			return position;
		}
	}
}
