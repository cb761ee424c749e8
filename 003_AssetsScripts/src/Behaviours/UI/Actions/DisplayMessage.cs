/*
 * Shows a message in a GUI label for about displayTime seconds after the action runs. A coroutine
 * counts time in 0.1 second steps, and OnGUI draws the label while the flag is set.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.UI.Actions {
	/// <summary>
	/// Displayes a message by coroutine for X time with the given message
	/// </summary>
	[NearObsolete("System will be replaced by uGUI")]
	[MonoDoc("Displays a message to the user as a notification.")]
	public class DisplayMessage : ButtonAction {
		private const float TIME_STEP = 0.1f;
		public string message;
		public float displayTime;
		public Rect rect;
		public GUISkin skin;
		
		private bool displaying;
		private float timer;
		
		public override void Preform () {
			displaying = true;
			timer = 0;
			// Stopping earlier coroutines restarts the countdown on a repeat press, so two timers
			// never run at once.
			StopAllCoroutines();
			StartCoroutine(Display());
		}
		
		public void OnGUI() {
			if (displaying) {
				GUI.Label(rect, message, skin.label);
			}
		}
		
		public IEnumerator Display() {
			while (true) {
				yield return new WaitForSeconds(TIME_STEP);
				timer += TIME_STEP;
				if (timer > displayTime) {
					displaying = false;
					break;
				}
			}
		}
	}
}
