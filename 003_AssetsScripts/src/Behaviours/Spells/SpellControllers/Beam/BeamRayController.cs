/*
 * Drives a beam that raycasts along its forward axis each LateUpdate, up to props.Range. It
 * stretches its z scale to the hit distance, and while firing it reports hits through OnCastHit,
 * or misses at full length through OnCastMiss. BeginFire activates the object and triggers the
 * animator's Start. EndFire stops reporting, triggers End and deactivates the object after
 * fadeTime.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Other.Spells;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers.Beam
{
    public class BeamRayController : SpellController
	{
		public delegate void CastHit(RaycastHit hit);

		public delegate void CastMiss();

		public float fadeTime;
		private Animator animator;
		public CastHit OnCastHit;
		public CastMiss OnCastMiss;

		private bool firing;

		public LayerMask LayerMask { get; set; }

		void Awake()
		{
			animator = GetComponentInChildren<Animator>();
		}
		
		void LateUpdate()
		{
			RaycastHit hit;
			// props comes from Constructor, which must run before the first LateUpdate.
			if (Physics.Raycast(transform.position, transform.forward, out hit, props.Range, (int)LayerMask))
			{
				// scale back the Z axis to hit
				var scale = transform.localScale;
				scale.z = hit.distance;
				transform.localScale = scale;

				// hit something
				if (firing)
				{
					// OnCastHit and OnCastMiss are invoked directly, so both must be assigned
					// before BeginFire.
					OnCastHit(hit);
				}
			}
			else if (firing)
			{
				// didn't hit anything and we're still firing, reach the full range and send a callback
				var scale = transform.localScale;
				scale.z = props.Range;
				transform.localScale = scale;
				OnCastMiss();
			}
		}
	
		public void BeginFire()
		{
			gameObject.SetActive(true);
			animator.SetTrigger("Start");
			firing = true;
		}

		public void EndFire()
		{
			if (!gameObject.activeInHierarchy)
			{
				return; // wasn't firing
			}
			firing = false;
			animator.SetTrigger("End");
			StartCoroutine(EndTimer());
		}

		private IEnumerator EndTimer()
		{
			yield return new WaitForSeconds(fadeTime);
			gameObject.SetActive(false);
		}

	}
}
