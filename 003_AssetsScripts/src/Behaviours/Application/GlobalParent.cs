using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Application {

    /// <summary>
    /// Allows scripts to easily parent stray gameObjects for easier scene management at runtime.
    /// </summary>
    [MonoDoc("Allows scripts to easily parent stray gameObjects for easier scene management at runtime.")]
    public class GlobalParent : MonoBehaviour {

        private static Transform globalParent;

        void Awake() {
            // The last GlobalParent to wake becomes the parent. Callers that run before any Awake
            // get null.
            globalParent = transform;
        }

        /// <summary>
        /// The transform all stray objects are parented under.
        /// </summary>
        public static Transform GetGlobalParent() {
            if (globalParent == null)
                Debug.LogWarning("Global Parent was not yet loaded, but an object attempted to get it.");
            return globalParent;
        }

        /// <summary>
        /// Gets the child of the global parent with the given name, creating it if needed.
        /// </summary>
        public static Transform GetSubParent(string name) {
            Transform parent = GetGlobalParent();
            // Transform.Find checks direct children only, and it treats a name containing '/' as a
            // path.
            Transform subParent = parent.Find(name);
            if (subParent == null) {
                subParent = new GameObject(name).transform;
                subParent.parent = parent;
                // Reparenting keeps the world position, so the local offset is reset afterwards to
                // sit on the global parent.
                subParent.localPosition = Vector3.zero;
            }
            return subParent;
        }

        public static Transform GetMiscellaneousParent() {
            return GetSubParent("Miscellaneous");
        }
    }
}
