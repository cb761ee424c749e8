// Stand-in for Unity (UnityEngine): Camera (plain perspective or orthographic projection over Screen.width/height)
using System;

namespace UnityEngine {
    public class Camera : Behaviour {
        public float fieldOfView = 60f;
        public float depth;
        public bool orthographic;
        public float orthographicSize = 5f;

        public static Camera main {
            get {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera")) {
                    if (go == null || !go.activeInHierarchy) continue;
                    var c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Always the full screen size, at least 1, in this stub, whereas Unity's pixelWidth and
        /// pixelHeight follow the camera's viewport rect and target texture.
        /// </summary>
        public int pixelWidth { get { return Math.Max(1, Screen.width); } }
        public int pixelHeight { get { return Math.Max(1, Screen.height); } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        float Focal { get { return 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f); } }

        public Vector3 WorldToViewportPoint(Vector3 position) {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            if (orthographic) return new Vector3((l.x / (orthographicSize * aspect) + 1f) * 0.5f, (l.y / orthographicSize + 1f) * 0.5f, l.z);
            float f = Focal, z = l.z == 0f ? 1e-6f : l.z;
            return new Vector3((l.x * f / aspect / z + 1f) * 0.5f, (l.y * f / z + 1f) * 0.5f, l.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }
}
