/*
 * Base for spell behaviours that can fire a follow-up child spell from where they strike.
 * Constructor stores the strike observer, the child spell, its MultiCastSequence and the property
 * list. CastChild aims at the nearest collider within autoAimRadius that the observer allows, or
 * falls back to a reflection or to straight ahead. It then jitters that aim by autoAimAccuracy and
 * executes the child slightly behind the point. DestroySelf tears down the child caster and this
 * component.
 */
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.AutoSpellCast;
using Assets.Scripts.Other.Spells.Property;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells
{
    public abstract class SpellController : MonoBehaviour
    {

		public LayerMask autoAimLayerMask;
		public float autoAimRadius = 10.0f; // used to automatically aim
		public float autoAimAccuracy = 0.85f; // how accurate the autoaim is (1 is accurate, 0 is random)

		protected StrikeObserver strikeObserver;

		// used to shoot any child spells
		protected MultiCastSequence childCaster;
	    private Spell childSpell;
		
		protected FastAccessPropertyList props;	

		public void Constructor(StrikeObserver strikeObserver, Spell childSpell, MultiCastSequence childCaster, Other.Spells.Property.FastAccessPropertyList props)
		{
			this.strikeObserver = strikeObserver;
			this.childSpell = childSpell;
			this.childCaster = childCaster;
			this.props = props;
		}

		public void DestroySelf()
		{
			if (childCaster != null)
			{
				childCaster.Destroy();
			}

			// Removes only this component, not its GameObject; Unity defers the removal to the end
			// of the frame, so the line after it still runs.
			Destroy(this);

			strikeObserver = null;
		}
		
		protected void CastChild(Vector3 position, Vector3? hitObjectNormal)
		{
			// Casting needs both a child spell and a caster; otherwise it does nothing.
			if (childCaster == null || childSpell == null)
			{
				return;
			}

			var direction = CalculateDirection(position, hitObjectNormal);
			direction = direction.RandomizeDirection(autoAimAccuracy);
			
			position = position - (transform.forward*0.2f); // move it back a little

			childCaster.Execute(childSpell, position, direction);
		}

		private Vector3 CalculateDirection(Vector3 position, Vector3? hitObjectNormal)
		{
			var collisions = Physics.OverlapSphere(position, autoAimRadius, autoAimLayerMask);

			Collider closestCollider = null;
			var closestDist = float.PositiveInfinity;
			foreach (var collider in collisions)
			{
				// Uses strikeObserver, so Constructor must have run before any child is cast.
				if (!strikeObserver.CanStrike(collider))
				{
					continue;
				}

				// Distance is measured to the collider's bounds, not its centre, so a large object
				// whose surface is near can win over a smaller one whose centre is closer.
				var dist = Vector3.Distance(collider.ClosestPointOnBounds(position), position);
				if (dist < closestDist)
				{
					closestDist = dist;
					closestCollider = collider;
				}
			}

			// none found? just go forward, or use reflection
			if (closestCollider == null)
			{
				if (hitObjectNormal != null)
				{
					return CalculateReflection(hitObjectNormal.Value);
				}
				return transform.forward;
			}

			// The result is not normalized and points at the collider's transform position, not at
			// its nearest bound point.
			return closestCollider.transform.position - position;
		}

		private Vector3 CalculateReflection(Vector3 normal)
		{
			// Rotating forward 180 degrees about the normal and negating mirrors it across the
			// surface; e.g. forward (1,-1,0) with normal (0,1,0) rotates to (-1,-1,0), then
			// negates to (1,1,0).
			return Quaternion.AngleAxis(180.0f, normal.normalized) * transform.forward * -1f;
		}

		protected bool HasChild()
		{
			return childSpell != null;
		}
	}
}
