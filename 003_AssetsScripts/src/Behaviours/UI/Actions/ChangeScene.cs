/*
 * Loads a scene by its build index when the action runs, triggering a screen transition first; an
 * index of -1 reloads the scene that is currently loaded.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Effects;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.UI.Actions {
	[NearObsolete("System will be replaced by uGUI")]
	public class ChangeScene : ButtonAction {
		
		[Tooltip("ID of scene in build. If set to -1, the current scene will be loaded.")]
		public int sceneIndex;
		
		public override void Preform () {
			EventManager.Trigger (new ScreenTransition(TransitionValue.TRANSITION, true));
			// Resolving -1 writes the current level's index into the field itself.
			if (sceneIndex == -1) {
				sceneIndex = UnityEngine.Application.loadedLevel;
			}
			UnityEngine.Application.LoadLevel (sceneIndex);
		
		}
	}
}
