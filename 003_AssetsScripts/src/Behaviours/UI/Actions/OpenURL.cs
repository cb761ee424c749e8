using UnityEngine;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Behaviours.Utilities;

namespace Assets.Scripts.Behaviours.UI.Actions {
	[NearObsolete("System will be replaced by uGUI")]
	[MonoDoc("If waitForExit is true, the URL will not be opened until the application quits, or the user activates this action again")]
	public class OpenURL : ButtonAction {
		private const string GAME_OBJECT_NAME = "URL Loader - On Quit";
		
		public string URL;
		//if true, this will create a empty gameObject that opens an URL when
		//the game is quit instead of immediently
		public bool waitForExit;
		
		//if the url has been opened recently, meaning  the user wanted to open the browser
		//when the game quits so, if the user activates this action again, the url should be opened
		//imemdiently instead of when the game quits.
		private bool activatedOnce;
		
		//the gameObject created to open the url when the program quits, or is cancelled
		private GameObject loaderGO;
		
		public override void Preform () {
			//if the user activated this once, wait for quit but they dont get to anymore
			//so open it now and reset.
			if (activatedOnce) {
				// A second press opens the URL now and turns waiting off for later presses. It
				// also destroys the loader so the URL doesn't open again on quit.
				Open ();
				waitForExit =false;
				Destroy(loaderGO);
				return;
			}
			//there is a chance we have multiple instances of this which would create multiple
			//objects causing multiple url loads on quit, preventing that,
			if (!waitForExit) {	//doesn't matter, just open
				Open ();
			} else if (loaderGO == null && GameObject.Find(GAME_OBJECT_NAME) == null) {
				loaderGO = new GameObject(GAME_OBJECT_NAME);
				// The loader survives scene loads so it can still open the URL on quit.
				DontDestroyOnLoad(loaderGO);
				OpenURLOnQuit loader = loaderGO.AddComponent<OpenURLOnQuit>();
				loader.URL = URL;
				
				//set that we called this method once so that if called again give it to user now
				activatedOnce = true;
			}
		}
		
		private void Open() {
			UnityEngine.Application.OpenURL(URL);
			// Clearing the flag means the next press starts over.
			activatedOnce = false;
		}
	}	
}
