using Assets.Scripts.Other.Attributes;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Other.Utilities.Extensions;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    /// <summary>
    /// This trigger triggers when a gameobject hits it's collider, with an additional mask for layers 
    /// </summary>
    [MonoDoc("Triggered when an object hits one of our colliders")]
    public class ColliderTrigger : InteractionEvent
    {
        [Tooltip("Objects in these layers will set off the triggered events")]
        public LayerMask triggers = ~0; //Default to all overrideLayer masks

        public TriggerUnityEvent unityActions;

        private void OnCollisionEnter(Collision collision)
        {
            // Solid contacts and trigger overlaps pass through the same layer filter.
            if (checkLayer(collision.gameObject.layer)) Trigger(collision.gameObject);
        }

        private void OnTriggerEnter(Collider collision)
        {
            if (checkLayer(collision.gameObject.layer)) Trigger(collision.gameObject);
        }

        /// <summary>
        /// Protected so subclasses can send hits from child colliders straight here.
        /// </summary>
        protected void Trigger(GameObject obj)
        {
            InvokeEvent(() => unityActions.Invoke(obj));
        }
        
        private bool checkLayer(int layer)
        {
            // For example, layer 8 becomes 256, which is then tested against the mask bits.
            layer = 1 << layer; //Layer binary
            return ((triggers.value & layer) != 0); //Check if the layer is contained in the triggers mask.
        }

        private void OnDrawGizmosSelected()
        {
            unityActions.DrawLinks(transform,Color.blue);
        }

    }

    [System.Serializable]
    public class TriggerUnityEvent : UnityEvent<GameObject>
    {
    }
}
