/*
 * Closes the current TNet connection when the action runs.
 */
using UnityEngine;
using Assets.Scripts.Other.Attributes;
using TNet;

namespace Assets.Scripts.Behaviours.UI.Actions {
	[NearObsolete("System will be replaced by uGUI")]
	public class DisconnectFromNetwork: ButtonAction {
		
		public override void Preform () {
			TNManager.Disconnect();
		}
	}
}
