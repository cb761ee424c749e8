using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.Application {
    using UnityEngine;

/// <summary>
/// Tool used to debug-break the game when a key is pressed
/// </summary>
[MonoDoc("Tool used to debug-break the game when a key is pressed")]
class PauseOnKey : MonoBehaviour {
    public KeyCode key;

	// Update is called once per frame
	void Update () {
	    // Debug.Break pauses the editor. GetKey reports held state, so resuming while still
	    // holding the key breaks again.
	    if (Input.GetKey(key))
            Debug.Break();
	}
}
}
