/*
 * Fires its event through InvokeEvent every time the component is enabled, including the first
 * activation.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    public class OnEnableTrigger : InteractionEvent
    {
        public UnityEvent onEnable;

        private void OnEnable()
        {
            InvokeEvent(onEnable.Invoke);
        }
    }
}
