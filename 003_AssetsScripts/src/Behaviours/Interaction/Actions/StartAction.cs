using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    /// <summary>
    /// This script fires an action when the object begins existence.
    /// </summary>
    public class StartAction : InteractionEvent
    {
        public UnityEvent onStart;
        public UnityEvent onAwake;

        private void Awake()
        {
            // Awake runs before Start. Both pass through InvokeEvent, so delay and trigger limits
            // apply.
            InvokeEvent(onAwake.Invoke);
        }

        private void Start()
        {
            InvokeEvent(onStart.Invoke);
        }
    }
}
