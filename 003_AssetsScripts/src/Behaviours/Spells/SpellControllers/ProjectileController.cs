using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Spells.Factories;
using Assets.Scripts.Other.Utilities.Pool;
using UnityEngine;
using System;

namespace Assets.Scripts.Behaviours.Spells.SpellControllers {

	/// <summary>
	/// Pooled straight-line projectile. It linecasts the path it covered and strikes on the first
	/// allowed hit, or once it has travelled props.Range.
	/// </summary>
	class ProjectileController: SpellController, Poolable {
	
		public float childSpawnChance;

		public LayerMask layerMask {
			private get; set;
		}

		public ExplosionFactory EFactory {
			private get; set;
		}

		public float maxDistanceToCast = 0.05f;

		private bool isActive;

		private float distanceTraveled;
		private Vector3 previousPos;
		
		private ParticleSystem[] particles;
		private TrailRenderer trail;
	
		void Awake() {
			previousPos = transform.position;
			particles = GetComponentsInChildren<ParticleSystem> ();
			trail = GetComponentInChildren<TrailRenderer> ();
		}

		void Update() {
			if (!isActive) return;

			transform.position = transform.position + transform.forward * props.Velocity * Time.deltaTime;
	
			float distanceToCast = Vector3.Distance (previousPos, transform.position);
			RaycastHit hit;
			//only cast if we have moved a bit
			if (distanceToCast <= maxDistanceToCast) return;
			if (Physics.Linecast(previousPos, transform.position, out hit, layerMask) && strikeObserver.CanStrike(hit.collider)) {
				Strike(hit.collider, hit.point, hit.normal);
				return;
			}

			//done checking raycast, update distance traveled
			distanceTraveled += Vector3.Distance (transform.position, previousPos);
			// Range counts only the checked segments. For example, Range 20 with 0.5 steps ends
			// after 40 segments.
			if (distanceTraveled >= props.Range) {
				// Reaching range strikes with no collider and no normal, so a child spell cast
				// here gets a null normal.
				Strike(null, transform.position, null);
				return;
			}
			//update previous position
			previousPos = transform.position;
		}

	
		/// <summary>
		/// Strikes the projectile, indicating that it has hit another collider
		/// or reached its range.
		/// 
		/// This method checks whether the collider may be struck, plays the hit audio,
		/// shows an explosion, may cast a child spell and hands the trail over to a
		/// surrogate before deactivating the projectile.
		/// </summary>
		/// <param name="other">The Collider that this projectile has impacted with</param>
		private void Strike(Collider other, Vector3 position, Vector3? normal) {
			// A refused strike returns before Deactivate, so the projectile stays active and keeps
			// flying.
			if (!strikeObserver.CanStrike (other)) return;

			if (props.HitAudio != null) {
				props.HitAudio.Play(gameObject, true);
			}
			if (EFactory != null) EFactory.Explode(position);
			if (HasChild() && (UnityEngine.Random.value < childSpawnChance)) {
				CastChild(position, normal);
			}

			strikeObserver.SingleStrike(position, transform.forward, other, 1f);

			//the particle field lives a while to finish off the trail render,
			//which reads the projectile for position and life changes
			float doneTime = Time.time + trail.time;

			// The surrogate holds the trail for trail.time seconds so it can fade after the
			// projectile hides. Done then reparents the trail back here.
			Func<bool> check = () => { return Time.time > doneTime; };
			Action<SurrogateTuple> action = (t) => { t.Target.transform.parent = this.transform; };

			SurrogateTuple tup = new SurrogateTuple () {
				DoneCheck = check,
				Done = action,
				Target = trail.gameObject
			};

			Surrogator.Instance.GiveSurrogate (tup);
			Deactivate ();
		}
	
		/// <summary>
		/// Determines if this projectile is active.
		/// 
		/// A projectile counts as active if it is showing particles, trails or causing damage from calling <c>Activate()</c>.
		/// If a projectile has struck a collider, it is no longer active.
		/// </summary>
		/// <returns><c>true</c> if this projectile is active; otherwise, <c>false</c>.</returns>
		public bool IsActive(){
			return isActive;
		}

		public Transform GetTransform() {
			return transform;
		}

		/// <summary>
		/// Deactivate this instance.
		/// This will set the projectile's gameobject to be not active. Because
		/// of spell poolign there is no reason to keep this gameobject around.
		/// </summary>
		public void Deactivate() {
			isActive = false;
			gameObject.SetActive(false);
			foreach (ParticleSystem p in particles) {
				p.Clear();
			}
			// Parking at the origin means the next Activate must set the position before resetting
			// previousPos.
			transform.position = Vector3.zero;
		}

		/// <summary>
		/// Activate this instance. This allows this projectile to display it's particle system, 
		/// tails and begin to check for collisions, which is a requirement because of the 
		/// object poling that is used in SpellController.
		/// 
		/// For example:
		/// <code>
		/// Projectile p = DequeuePoolObject ();
		/// p.transform.position = setPosition;
		/// p.layerMask = this.layerMask;
		/// p.Activate(); //NOTE: needed to show projectile and make it work!
		/// </code>
		/// </summary>
		public void Activate(){
			// Pooled instances keep their last flight's state. Without this reset, the first
			// linecast would start from the old position and range would already be spent.
			previousPos = transform.position;
			distanceTraveled = 0;
			trail.transform.localPosition = Vector3.zero; //we move the trail referenc pos, needs reset when used again
			isActive = true;
			gameObject.SetActive (true);
		}
	}
}
