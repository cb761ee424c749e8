using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Editing {
    /// <summary>
    /// This component tells the FreeStaticBatchCaller that children should be batched
    /// </summary>
    [MonoDoc ("This component tells the FreeStaticBatchCaller that children should be batched")]
    public class FreeStaticBatcher : MonoBehaviour {

        /// <summary>
        /// If for some reason, this should only combine static objects
        /// </summary>
        public bool combineOnlyStatic;

        /// <summary>
        /// The component has no runtime behaviour; its presence on a parent is the marker.
        /// </summary>
        private void Start() {

        }
    }
}
