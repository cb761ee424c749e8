/*
 * Plays a clip as 2D sound in the GUI audio group when the action runs.
 */
using UnityEngine;
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Behaviours.GameAudio;
using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.UI.Actions {
	[NearObsolete("System will be replaced by uGUI")]
	public class PlayAudio : ButtonAction {
		public AudioClip clip;
		
		private AudioClipManager manager;
		public override void Preform () {
			// The global audio manager is looked up on first use and kept for later presses.
			if (manager == null) {
				manager = GlobalRequirements.Instance.AudioManager;
			}
			manager.PlayClip2D(clip, AudioGroupName.GUI, new AProps()); 
		}
	}
}
