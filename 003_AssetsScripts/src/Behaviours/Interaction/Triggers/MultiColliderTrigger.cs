/*
 * Extends ColliderTrigger to direct children: Start registers a callback on each immediate child
 * via AddToObject that calls Trigger directly, without the layer mask check.
 */
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    [MonoDoc("Triggered when an object hits a child collider")]
    public class MultiColliderTrigger : ColliderTrigger
    {
        private void Start()
        {
            foreach (Transform child in transform)
            {
                child.gameObject
                    .AddToObject(c => Trigger(c.gameObject));
            }
        }
    }
}
