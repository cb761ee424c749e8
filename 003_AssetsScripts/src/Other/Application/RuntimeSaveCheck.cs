/*
 * At Start, compares the save format version from config with the save file's own version. On any
 * mismatch it warns and reverts the save file.
 */
using UnityEngine;
using Assets.Scripts.Other.Options;
using Assets.Scripts.Other.Player;

namespace Assets.Scripts.Other.Application {
	public class RuntimeSaveCheck : MonoBehaviour {

		public void Start () {
			int saveVerData 	= Config.GetInt( "application/save_format_version" );
			int saveVerActual 	= PlayerSave.GetSaveFileVersion();

			// check for save invalid
			if ( saveVerData != saveVerActual ) {
				Debug.LogWarning( "Unexpected save file version found, reverting save file" );
				PlayerSave.RevertSaveFile();
			}
		}
	}
}
