using UnityEngine;

namespace Assets.Scripts.Behaviours.Editing {
    /// <summary>
    /// An editor utility that will align an object's transform up vector to the contact normal below.
    /// </summary>
    [ExecuteInEditMode]
    public class EditorTiltToGround : MonoBehaviour, EditorUpdatable {

        /// <summary>
        /// The layers this object should attach to
        /// </summary>
        public LayerMask layerMask;

        /// <summary>
        /// After aligning the object, it will rotate it with these values
        /// </summary>
        public Vector3 offset;

        /// <summary>
        /// The height above the object this object should start attaching its contact raycasts
        /// </summary>
        public float castHeight = 1;

        private void Update() {

        }

        /// <summary>
        /// Alignment only happens when this is called; Update does nothing.
        /// </summary>
        public void ForceUpdate() {
            Snap();
        }

        private void Snap() {
            RaycastHit hit;
            // The ray starts castHeight above the pivot, so ground slightly above the pivot is
            // still hit. It reaches 100 units down and only hits layers in layerMask.
            var start = transform.position + (Vector3.up * castHeight);
            if (Physics.Raycast(start, Vector3.down, out hit, 100, layerMask)) {
                // Up is set to the surface normal first, then offset is applied as an extra Euler
                // rotation. If nothing is hit, the transform is left unchanged.
                transform.up = hit.normal;
                transform.Rotate(offset);
            }
        }
    }
}
