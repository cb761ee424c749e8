/*
 * Switches sets of GameObjects on and off, optionally behind a screen transition. The in
 * transition is triggered with Activate as its callback, and Activate then triggers the out
 * transition before toggling the objects.
 */
using UnityEngine;
using System;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.UI.Actions
{
	[MonoDoc("Activates or deactivates gameObjects")]
	[NearObsolete("System will be replaced by uGUI")]
	public class GameObjectActivity : ButtonAction
	{
		public GameObject[] activate;
		public GameObject[] deactivate;
		public bool useScreenTransition = true;
		public TransitionValue transitionIn;
		public TransitionValue transitionOut;
		
		public GameObjectActivity() {
			this.transitionIn = TransitionValue.MENU_TRANSITION_IN;
			this.transitionOut = TransitionValue.MENU_TRANSITION_OUT;
		}
		
		public override void Preform ()
		{
			if (useScreenTransition) {
				EventManager.Trigger(new ScreenTransition(transitionIn, false,
				                                          new Action(Activate)));
			} else {
				Activate();
			}
		}
		
		private void Activate() {
			// Activate is also called directly when no transition is used, so the flag is checked
			// again here.
			if (useScreenTransition) {
				EventManager.Trigger(new ScreenTransition(transitionOut, false));
			}
			foreach (GameObject g in activate) {
				g.SetActive(true);
			}
			// Deactivation runs last, so an object listed in both arrays ends up inactive.
			foreach (GameObject g in deactivate) {
				g.SetActive(false);
			}
		}
	}
}
