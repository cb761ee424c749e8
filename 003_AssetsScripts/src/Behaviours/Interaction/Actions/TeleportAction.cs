/*
 * Moves the Target object onto the location transform, by the inheritor's rules, when triggered;
 * Target is write-only and must be set beforehand.
 */
using Assets.Scripts.Serializable.Utilities;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    public class TeleportAction : InteractionEvent
    {
        public Transform location;
        public TransformInheritor inheritor;

        public GameObject Target { private get; set; }

        public void Trigger()
        {
            InvokeEvent(() => inheritor.ApplyTransform(Target.transform, location));
        }
    }
}
