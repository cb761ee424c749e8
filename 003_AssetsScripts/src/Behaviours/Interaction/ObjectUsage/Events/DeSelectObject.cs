using Assets.Scripts.Other.Application.Event;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.ObjectUsage.Events
{
    /// <summary>
    /// Event that a object is deselected
    /// </summary>
    public class DeSelectObject : GameEvent
    {
        /// <summary>
        /// Uses the base GameEvent constructor with no arguments, unlike UseObject.
        /// </summary>
        public DeSelectObject(GameObject target)
        {
            Target = target;
        }

        public GameObject Target { get; private set; }
    }
}
