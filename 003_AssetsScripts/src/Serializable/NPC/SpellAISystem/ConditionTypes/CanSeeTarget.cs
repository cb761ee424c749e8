/*
 * Line-of-sight test: casts a sphere from mountPoint toward the target, walks the hits from
 * nearest to farthest, and reports sight only when an entity hit box belonging to the target comes
 * before any solid blocker.
 */
using System;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.SelectorSystem;
using Assets.Scripts.Other.Utilities;
using UnityEngine;

namespace Assets.Scripts.Serializable.NPC.SpellAISystem.ConditionTypes {
	[Serializable]
	[SelectableSerializable]
	public class CanSeeTarget : Condition {
		public Transform mountPoint;
		
		public float sphereCastRadius = .5f;

		public LayerMask mask = ~0;
		
		protected override void Start() {
		}

		protected override void Update() {
		}

		protected override bool Evaluate(GameObject target) {
			var sourceOfSight = mountPoint.position;

			var hitInformation = ExtraPhysics.SphereCastAll(sourceOfSight, target.transform.position,
				sphereCastRadius, mask, true);
		
			if (hitInformation.Length == 0) {
				return false;
			}
			// Sorting by distance makes the nearest deciding hit win, so a nearer wall blocks
			// sight even when the target is also hit farther away.
			Array.Sort(hitInformation, (a, b) => a.distance.CompareTo(b.distance));
		
			foreach (var hit in hitInformation) {
				var hitGameObject = hit.collider.gameObject;

				if (!hitGameObject.activeInHierarchy) {
					continue;
				}

				/*
				 * if what the object hit is a child of this object (meaning its part of itself), its not a good target
				 * continue, look for other candidates
				 */
				if (hitGameObject.transform.IsChildOf(body.transform)) {
					continue;
				}

				var hbm = hitGameObject.GetComponent<EntityHitBox>();

				// A plain collider blocks sight unless it is a trigger or belongs to the target's
				// own hierarchy.
				if (hbm == null) {
					if (hit.collider.isTrigger || hitGameObject.transform.IsChildOf(target.transform) || target.transform.IsChildOf(hitGameObject.transform)) {
						continue;
					}
					return false;
				}

				var hbmBody = hbm.Body;
			
				if (hbmBody == null) {
					continue;
				}
				
				// A hit box counts when the target is its body or sits under that body in the
				// hierarchy.
				if (target.transform.IsChildOf(hbmBody)) {
					return true;
				}
			}

			return false;
		}
	}
}
