using UnityEngine;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Other.Spells;
using Assets.Scripts.Other.Spells.Property.PropertyTypes;
using Assets.Scripts.Other.Utilities.Pool;
using Assets.Scripts.Other.Colors;
using System;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers {
	/// <summary>
	/// Pooled particle flamethrower. It reports continuous strikes from particle hits, and while
	/// flaming it casts any child spell at a fixed interval.
	/// </summary>
	public class FlamethrowerController: SpellController, Poolable {
		
		private ParticleSystem particles;
		private LightController lightController;
		private bool usingLight;
		private bool flaming;

		private float previousChildCastTime;

		public float ChildSpellCastInterval {
			private get; set;
		}

		public StrikeObserver StrikeObserver {
			private get; set;
		}

		public float Range {
			private get; set;
		}

		/// <summary>
		/// Setup the light with a certain color and state.
		/// </summary>
		/// <param name="color">Color value.</param>
		/// <param name="useLight">If set to <c>true</c> useLight.</param>
		public void Constructor(Color color, bool useLight) {
			// This must run before Activate or Deactivate, because both use the particle system
			// and light controller fetched here.
			usingLight = useLight;
			if (useLight) {
				SetupLight(color);
			} else {
				DisableAllLights();
			}
			particles = GetComponent<ParticleSystem>();
			if (particles == null) {
				throw new NullReferenceException("No particle system on FlamethrowerController's gameObject");
			}
		}

		void OnParticleCollision(GameObject other) {
			float distance = Vector3.Distance (transform.position, other.transform.position);
			
			// Strength falls linearly from 1 at the nozzle to 0 at Range and beyond. For example,
			// Range 10 and distance 4 give 1 - 0.4 = 0.6.
			float strength = Mathf.Clamp01 (distance / Range) * (-1) + 1;

			StrikeObserver.ContinuousStrike (transform.position, transform.forward, other.collider, strength);
		}

		void Update() {
			if (!flaming) return;
			// The child casts at most once per interval, counted from the last cast. The first
			// cast can come once Time.time passes the interval.
			if (HasChild() && Time.time - previousChildCastTime > ChildSpellCastInterval) {
				Vector3 firePos = transform.position;
				CastChild(firePos, null);
				previousChildCastTime = Time.time;
			}
		}

		/// <summary>
		/// Turns off the flamethrower particles and light
		/// </summary>
		public void Deactivate() {
			particles.Stop(true);
			if (usingLight) {
				lightController.SwitchOff();
			}
			flaming = false;
		}

		/// <summary>
		/// Reactivates the flamethrower particles and light
		/// </summary>
		public void Activate() {
			// Clearing before Play drops particles left from the last use, so a reused pooled
			// instance starts empty.
			particles.Clear(true);
			particles.Play(true);
			if (usingLight) {
				lightController.SwitchOn();
			}
			flaming = true;
		}

		/// <summary>
		/// Gets if this gameobject is active
		/// </summary>
		/// <returns><c>true</c>, if active, <c>false</c> otherwise.</returns>
		public bool IsActive() {
			return flaming;
		}

		/// <summary>
		/// Gets the transform
		/// </summary>
		/// <returns>The transform.</returns>
		public Transform GetTransform() {
			return transform;
		}

		/// <summary>
		/// Initializes the Light controller, setting the color of the light
		/// </summary>
		/// <param name="color">The color of the light</param>
		private void SetupLight(Color color) {
			lightController = GetComponentInChildren<LightController>();
			Light light = GetComponentInChildren<Light>();
			if (lightController == null) {
				throw new NullReferenceException("No LightController on FlamethrowerController's gameObject");
			}
			if (light == null) {
				throw new NullReferenceException("No light on FlamethrowerController's gameObject");
			}
			//vivify the color for effect
			light.color = HSLColor.FromRGBA(color).VividColor();
			// The light starts fully off and only Activate switches it on.
			lightController.TurnFullOff();
		}

		/// <summary>
		/// Disables all lights attached to the gameObject.
		/// </summary>
		private void DisableAllLights() {
			// Without a light, every child light is disabled. The light controller is left
			// untouched, since usingLight stays false.
			Light[] lights = GetComponentsInChildren<Light>();
			foreach (Light l in lights) {
				l.enabled = false;
			}
		}
	}
}
