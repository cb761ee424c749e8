using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.Extensions;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Mechanics
{
	[MonoDoc("Manages the player's stamina resource")]
	public class Stamina : MonoBehaviour
	{
		public float startStamina;
		public float regenerationSpeed;

		private float stamina;

		public bool EnableRegeneration
		{
			get;
			set;
		}

		private RectTransform staminaBar;

		private void Start()
		{
			//Cache the stamina bar
			staminaBar = (RectTransform) GameObject.FindObjectOfType<Canvas>()
				.GetComponent<RectTransform>()
				.FindChild("Stamina Bar/Stamina");

			stamina = startStamina;
			EnableRegeneration = true;
		}

		private void Update()
		{
			//Increment stamina with regeneration rate
			if ( stamina < startStamina && EnableRegeneration)
			{
				// Regeneration stops once stamina reaches startStamina. The last step can pass it
				// by up to one frame's worth.
				stamina += regenerationSpeed * Time.deltaTime;
			}

			// startStamina must be non-zero. Example: 25 of 100 scales the bar to a quarter of its
			// width.
			float percent = stamina/startStamina;
			staminaBar.localScale = staminaBar.localScale.SetX(percent);
		}

		/// <summary>
		/// Try to use some stamina
		/// </summary>
		/// <param name="amount">Number of units of stamina to use</param>
		/// <returns>True if it was successfully used, false if there is not enough</returns>
		public bool TryUseStamina(int amount)
		{
			// Spending down to exactly zero is allowed. A larger amount is refused whole, with no
			// partial use.
			if (stamina - amount < 0) return false;

			stamina -= amount;

			return true;
		}
	}
}
