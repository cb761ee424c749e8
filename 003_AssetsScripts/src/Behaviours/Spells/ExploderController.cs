/*
 * Poolable explosion effect. Constructor scales the object and the start size of each child
 * particle system, optionally disables child lights, and leaves the object inactive. Activate and
 * Deactivate toggle the object and play or stop every system. IsActive stays true while any system
 * still has live particles.
 */
using System.Linq;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Spells
{
    public class ExploderController : MonoBehaviour, Poolable
	{
		private ParticleSystem[] pSystems;

		/// <summary>
		/// Must run before Activate, Deactivate or IsActive, because it fills pSystems.
		/// </summary>
		public void Constructor(float scale, bool useLight)
		{
			var newScale = Vector3.one*scale;
			transform.localScale = newScale;
			pSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var ps in pSystems)
			{
				// Multiplies on top of the prefab value, so scale 2 turns a start size of 0.5 into
				// 1.
				ps.startSize *= scale;
				ps.Stop();
			}
			if (!useLight)
			{
				var lights = gameObject.GetComponentsInChildren<Light>();
				foreach (var light in lights)
				{
					light.enabled = false;
				}
			}
			Deactivate();
		}

		public void Deactivate()
		{
			gameObject.SetActive(false);
			foreach (var ps in pSystems)
			{
				ps.Stop();
			}
		}

		public void Activate()
		{
			gameObject.SetActive(true);
			foreach (var ps in pSystems)
			{
				ps.Play();
			}
		}

		public bool IsActive()
		{
			return pSystems.Any(ps => ps.IsAlive());
		}


		public Transform GetTransform()
		{
			return transform;
		}
    }
}
