/*
 * Gives developer-mode free flight. The fly button toggles flying and turns the listed behaviours
 * off while flying and back on when landing. While flying, each frame moves the object along the
 * steering object's forward, right and up axes, driven by three input axes and scaled by frame
 * time and speed. A fourth input axis changes the speed.
 */
using Assets.Scripts.Behaviours.Application;
using Assets.Scripts.Other.Application;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Developer {
    [MonoDoc ("Allows developers to fly a character")]
    public class DeveloperFly : MonoBehaviour {

        public string flyButton = "Fly";
        public string forwardAxis = "Vertical";
        public string strafeAxis = "Horizontal";
        public string verticalAxis = "FlyVertical";
        public string speedAxis = "FlySpeed";

        public Transform steeringObject;

        public float speed = 1;
        public bool flying;

        [Tooltip("These behaviours will be disabled when flying")]
        public Behaviour[] disable;

        private void Start() {
            // The component only stays enabled in developer mode. Steering falls back to the main
            // camera, so movement follows the view.
            enabled = Config.GetBool("application/developer_mode");
            if (steeringObject == null) {
                steeringObject = GlobalRequirements.Instance.mainCamera.transform;
            }
        }

        private void Update() {

            if (Input.GetButtonDown(flyButton)) {
                flying = !flying;
                foreach (Behaviour b in disable) {
                    b.enabled = !flying;
                }
            }
            if (!flying) {
                return;
            }

            // For example, speed 10 at 0.02 s per frame with forward held fully moves 0.2 units
            // along the steering object's forward axis.
            var multipliedSpeed = Time.deltaTime * speed;

            var position = Vector3.zero;
            position += steeringObject.forward * Input.GetAxis(forwardAxis) * multipliedSpeed;
            position += steeringObject.right * Input.GetAxis(strafeAxis) * multipliedSpeed;
            position += steeringObject.up * Input.GetAxis(verticalAxis) * multipliedSpeed;
            transform.position += position;

            // The axis value is added straight to speed each frame, without frame-time scaling, so
            // holding it changes speed faster at higher frame rates.
            speed += Input.GetAxis(speedAxis);

        }
    }
}
