using Assets.Scripts.Other.Application.Event;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.ObjectUsage.Events
{
    /// <summary>
    /// Event that a object is selected
    /// </summary>
    public class SelectObject : GameEvent
    {
        /// <summary>
        /// Uses the base GameEvent constructor with no arguments, unlike UseObject.
        /// </summary>
        public SelectObject(GameObject target)
        {
            Target = target;
        }

        public GameObject Target { get; private set; }
    }
}
