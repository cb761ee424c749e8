/*
 * Quits the application when the action runs.
 */
using UnityEngine;
using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.UI.Actions {
	[NearObsolete("System will be replaced by uGUI")]
	public class Exit : ButtonAction {

		public override void Preform () {
			UnityEngine.Application.Quit();
		}
	}
}
