using UnityEngine;
using Assets.Scripts.Other.Utilities.Pool;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Behaviours.Application;


namespace Assets.Scripts.Behaviours.Spells.SpellControllers {
	/// <summary>
	/// Shield controller used to enable/disable the shield and provide access to the gameObjects
	/// enabled/disabled state
	/// </summary>
	public class ShieldController: SpellController, Poolable {
		
		public Vector2 childSpellOffset;
		
		public float ChildSpellFrequency {
			private get; set;
		}
		
		private float lifetimeRemaining;

		private float previousChildCastTime;

		private AudioClipManager audioManager;

		/// <summary>
		/// Activate this shield instance.
		/// Enables rendering and physics, and if this shield has a lifetime it
		/// will begin to 'die' and disable itself
		/// </summary>
		public void Activate () {
			// Lifetime comes from the cast properties. The shield counts as active until it drops
			// to 0.01 or below.
			lifetimeRemaining = props.MaxContinuousCastTime;
			gameObject.SetActive(true);

			audioManager = GlobalRequirements.Instance.AudioManager;

			//the property's audio holds both the clip and its properties
			var sound = props.ContinuousAudio;
			// The continuous sound is attached to this object, so it plays in 3D from the shield's
			// position.
			audioManager.PlayClip3D(sound.GetClip(), AudioGroupName.SPELLS, gameObject, sound.GetProperties(), false);
		}

		/// <summary>
		/// Update this instance.
		/// This method will check how long this shield has remaining, it's lifetime,
		/// and will also check if this shield has a child and if it is time to cast it.
		/// </summary>
		void Update () {
			// Update only counts the lifetime down. Hiding the shield is left to whoever checks
			// IsActive and calls Deactivate.
			lifetimeRemaining -= Time.deltaTime;
			
			//if the current spell has a child, cast it
			if (HasChild() && Time.time - previousChildCastTime > ChildSpellFrequency ) {
				CastChild(CalculateSpellPosition(), null);
				previousChildCastTime = Time.time;
			}
		}
		
		/// <summary>
		/// Deactivate this instance. 
		/// Disables rendering and physics for this shield and clears its
		/// remaining lifetime.
		/// </summary>
		public void Deactivate () {
			lifetimeRemaining = 0;
			gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Determines if this instance is active.
		/// A shield controller will be active if it has a lifetime remaining.
		/// </summary>
		/// <returns><c>true</c> if this instance is active; otherwise, <c>false</c>.</returns>
		public bool IsActive() {
			// Any remainder of 0.01 seconds or less counts as expired, and Deactivate's zero
			// always reads as inactive.
			return lifetimeRemaining > 0.01f;
		}

		public Transform GetTransform() {
			return transform;
		}

		/// <summary>
		/// Gets the position for spells according to this 
		/// object's transform and childSpellOffset value.
		/// 
		/// In general, forward will be used to determine where
		/// in front of this object to move, and the y will give a
		/// vertical offset.
		/// </summary>
		/// <returns>The spell position.</returns>
		private Vector3 CalculateSpellPosition() {
			Vector3 pos = transform.position;
			// x moves along the shield's forward and y moves along world up. For example, an
			// offset of (2, 1) places the child 2 units ahead and 1 unit higher.
			pos += transform.forward * childSpellOffset.x;
			pos += Vector3.up * childSpellOffset.y;
			return pos;
		}
	}
}
