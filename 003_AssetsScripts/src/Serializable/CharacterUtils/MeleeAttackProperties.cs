using System;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;

namespace Assets.Scripts.Serializable.CharacterUtils {
	/// <summary>
	/// When the player performs a melee attack, all the metadata for the attack is stored in this object.
	/// </summary>
	[Serializable]
	public class MeleeAttackProperties {
		/// <summary>
		/// Time since the start of this attack that a combo can continue
		/// </summary>
		[Tooltip("Time since the start of this attack that a combo can continue")]
		public float timeToContinueCombo;
		
		/// <summary>
		/// Action to be executed by the character
		/// </summary>
		[Tooltip("Action to be executed by the character")]
		public ActionProperties character;
		
		/// <summary>
		/// Action to be executed by the weapon
		/// </summary>
		[Tooltip("Action to be executed by the weapon")]
		public ActionProperties weapon;
	
		/// <summary>
		/// Slash animation effect will play this long after the attack starts
		/// </summary>
		[Tooltip("Slash animation effect will play this long after the attack starts")]
		public float slashDelay;

		/// <summary>
		/// Scale the slash animation
		/// </summary>
		[Tooltip("Scale the slash animation")]
		public Vector3 slashScale;
		
		/// <summary>
		/// Rotate the slash animation
		/// </summary>
		[Tooltip("Rotate the slash animation")]
		public Vector3 slashRotate;
		
		/// <summary>
		/// Increase how much the camera pulses when the attack starts
		/// </summary>
		[Tooltip("Increase how much the camera pulses when the attack starts")]
		public float cameraImpulseMultiplier;
		
		/// <summary>
		/// Set weapon follow lerp speed to infinity for this attack, removing any smoothing
		/// </summary>
		[Tooltip("Set weapon follow lerp speed to infinity for this attack, removing any smoothing")]
		public bool infiniteWeaponFollow;
		
		/// <summary>
		/// Max time this action can be enqueued in the ActionExecutor for.
		/// For example, a high value will mean the player can execute several attacks
		/// in a row by pressing attack many times quickly.
		/// </summary>
		[Tooltip("Max time this action can be enqueued in the ActionExecutor for. " +
		         "For example, a high value will mean the player can execute several attacks " +
		         "in a row by pressing attack many times quickly.")]
		public float enqueuedActionTimeout;
		
		/// <summary>
		/// Ignore the starting point of StrikeWindow. Instead, start the strike instantly.
		/// </summary>
		[Tooltip("Ignore the starting point of StrikeWindow. Instead, start the strike instantly.")]
		public bool startStrikeImmediately = true;
		
		/// <summary>
		/// Weapon collision will be active in this window of time
		/// </summary>
		[Tooltip("Weapon collision will be active in this window of time")]
		public MinMaxSlider strikeWindow = new MinMaxSlider(
			minLimit: 0f,
			maxLimit: 10f,
			minValue: 20f / 100f,
			maxValue: 80f / 100f
		);
	}
}
