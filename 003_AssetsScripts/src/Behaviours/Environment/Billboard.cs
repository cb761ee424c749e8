/*
 * Turns this object toward the main camera on a timer, optionally pinning one axis so it only
 * swivels, then adds a rotation offset. OnEnable caches the camera and starts a coroutine that
 * calls GetLookAt, LookAt and Rotate once per period until the object leaves the hierarchy.
 */
using System;
using System.Collections;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Environment
{
    [MonoDoc("Billboard, not a sprite!")]
    public class Billboard : MonoBehaviour
    {
        /// <summary>
        /// Euler angles added with Rotate after each LookAt, so the face can be turned away from
        /// the exact camera direction.
        /// </summary>
        public Vector3 offset = new Vector3();
        
        [Tooltip("Time in seconds to update the billboard. 0 is every frame.")]
        public float updatePeriod = 1f;
        
        private Transform target;
        public BillboardMode mode = BillboardMode.Y_AXIS;


        private void OnEnable()
        {
            // The camera is read once per enable, so a later change of Camera.main is only picked
            // up after the component is enabled again.
            target = UnityEngine.Camera.main.transform;
            StartCoroutine(FaceCamera());
        }

        private IEnumerator FaceCamera()
        {
            while (gameObject.activeInHierarchy)
            {
                transform.LookAt(GetLookAt());
                transform.Rotate(offset);
                yield return new WaitForSeconds(updatePeriod);
            }
        }

        private Vector3 GetLookAt()
        {
            var cam = target.position;
            var bill = transform.position;

            switch (mode)
            {
                case BillboardMode.X_AXIS:
                    return new Vector3(bill.x, cam.y, cam.z);
                // Keeping the billboard's own y puts the look point level with it, so only yaw
                // changes: billboard (0,5,0) and camera (3,10,4) give (3,5,4).
                case BillboardMode.Y_AXIS:
                    return new Vector3(cam.x, bill.y, cam.z);
                case BillboardMode.Z_AXIS:
                    return new Vector3(cam.x, cam.y, bill.z);
                case BillboardMode.ALL_AXIS:
                    return target.position;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
