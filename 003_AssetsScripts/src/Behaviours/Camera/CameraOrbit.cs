/*
 * In LateUpdate, places the camera on an orbit around a pivot above the player. The yaw and pitch
 * come from look, which is changed by the input set through SetInputLook. The distance eases
 * toward targetDistance, shortened wherever a raycast from the pivot meets a blocking collider.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Camera {
    /// <summary>
    /// Orbits the camera around the player from look input, pulling in when the view is blocked.
    /// </summary>
    [MonoDoc("Orbits the camera around the player from look input, pulling in when the view is blocked.")]
    public class CameraOrbit : MonoBehaviour {

        [Tooltip("Distance kept from the player when the view is clear")]
        public float targetDistance = 5f;

        [Tooltip("Speed the camera's distance follows its goal: pulled in when the view is blocked, back out when clear")]
        public float antiCollideSpeed = 10f;

        [Tooltip("The camera is dragged along behind the player as it moves")]
        public bool enableDragBehind = true;

        [Tooltip("Height above the player's position that the camera orbits")]
        public float targetHeight = 1.5f;

        public float minPitch = -30f;
        public float maxPitch = 80f;

        [Tooltip("Closest the camera comes to a blocking surface")]
        public float collideOffset = .2f;

        public LayerMask collideLayers = -1;

        /// <summary>
        /// Current yaw (x) and pitch (y) in degrees
        /// </summary>
        public Vector2 look;

        private Vector2 inputLook;
        /// <summary>
        /// A negative value means the orbit has not run yet; the first LateUpdate sets it and takes
        /// the scene position of the camera as placed.
        /// </summary>
        private float distance = -1f;
        private Vector3 placed; // where the orbit put the camera, without what moved it after (shake, impulse)

        /// <summary>
        /// Degrees to turn each frame (x yaw, y pitch up). Kept until set again.
        /// </summary>
        public void SetInputLook(Vector2 input) {
            inputLook = input;
        }

        private void LateUpdate() {
            var player = GlobalRequirements.Instance != null ? GlobalRequirements.Instance.Player : null;
            if (player == null) {
                return;
            }

            var pivot = player.transform.position + Vector3.up * targetHeight;
            if (distance < 0f) {
                distance = targetDistance;
                placed = transform.position;
            }

            if (enableDragBehind) {
                var away = placed - pivot;
                away.y = 0f;
                // Drag-behind sets the yaw so that the camera, from where it was last placed,
                // looks at the pivot. For example, placed 5 units south gives away (0,0,-5), so
                // the yaw is atan2(0,5) = 0 and the camera faces +z. The threshold skips the case
                // where the camera is almost straight above the pivot.
                if (away.sqrMagnitude > .0001f) {
                    look.x = Mathf.Atan2(-away.x, -away.z) * Mathf.Rad2Deg;
                }
            }

            look.x += inputLook.x;
            // Input y is subtracted, so positive input raises the view, because a positive Euler x
            // tilts the camera down.
            look.y = Mathf.Clamp(look.y - inputLook.y, minPitch, maxPitch);

            var rotation = Quaternion.Euler(look.y, look.x, 0f);
            var back = rotation * Vector3.back;

            var goal = targetDistance;
            // Triggers and the player's own colliders are ignored. A hit at 3 with collideOffset
            // .2 gives a goal of 2.8, and a goal is never below 0.
            foreach (var hit in Physics.RaycastAll(pivot, back, targetDistance, collideLayers)) {
                if (hit.collider.isTrigger || hit.collider.transform.IsChildOf(player.transform)) {
                    continue;
                }
                goal = Mathf.Min(goal, Mathf.Max(0f, hit.distance - collideOffset));
            }
            // Each frame closes a fraction antiCollideSpeed*deltaTime of the gap, for example
            // 10*0.016 = 16%. Lerp clamps that fraction to 1, which snaps the camera straight to
            // the goal.
            distance = Mathf.Lerp(distance, goal, antiCollideSpeed * Time.deltaTime);

            // placed is stored so the next frame's drag-behind uses the orbit position.
            transform.position = placed = pivot + back * distance;
            transform.rotation = rotation;
        }
    }
}
