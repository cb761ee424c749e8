/*
 * Edit-time helper that moves an object onto the nearest surface below it. Cast fires a ray
 * straight down from castFromHeight above the object and returns the closest hit that is not on
 * this object or its children. ForceUpdate snaps the object to that point raised by height, and
 * the selected-object gizmo previews the hit.
 */
using System.Linq;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Editing {

    /// <summary>
    /// Repositions an object to be touching the nearest collider below it while in edit mode
    /// </summary>
    [MonoDoc ("Repositions an object to be touching the nearest collider below it while in edit mode")]
    [ExecuteInEditMode]
    public class SnapToGround : MonoBehaviour, EditorUpdatable {

        public float castFromHeight = 1;
        public float height;

        private void OnDrawGizmosSelected() {
            Vector3 result;
            if (Cast(out result)) {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(transform.position, result);
                Gizmos.DrawWireCube(result, new Vector3(1, 0, 1));
            }
        }

        private void Update() {}

        public void ForceUpdate() {
            Snap();
        }

        private void Snap() {
            Vector3 point;
            if (Cast(out point)) {
                point.y += height;
                transform.position = point;
            }
        }

        private bool Cast(out Vector3 point) {
            var position = transform.position;
            position.y += castFromHeight;
            var ray = new Ray(position, Vector3.down);

            var hits = Physics.RaycastAll(ray);
            // RaycastAll does not return hits in a set order, so sorting by distance makes the
            // first accepted hit the nearest one.
            hits = hits.OrderBy(hit => hit.distance).ToArray();
            foreach (var hit in hits) {
                // Skips this object's own colliders so it never snaps onto itself.
                if (hit.transform.IsChildOf(transform)) {
                    continue;
                }
                point = hit.point;
                return true;
            }

            point = Vector3.zero;
            return false;
        }
    }
}
