using UnityEngine;

namespace Assets.Scripts.Behaviours.Editing {
    /// <summary>
    /// Allows an object to have its up transform locked in place
    /// </summary>
    [ExecuteInEditMode]
    public class LockUpRotation : MonoBehaviour {

        public Vector3 up = Vector3.up;

        private void Update() {

            // Only applies in the editor outside play mode; at runtime the rotation is left free.
            if (UnityEngine.Application.isPlaying) {
                return;
            }
            // Keeps the current forward as closely as possible while forcing up.
            transform.rotation = Quaternion.LookRotation(transform.forward, up);
        }
    }
}
