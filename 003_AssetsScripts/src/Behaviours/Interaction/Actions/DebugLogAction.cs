/*
 * Logs with this object as context. The parameterless overload uses the message field, while the
 * string and Object overloads log their argument instead.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    public class DebugLogAction : InteractionEvent
    {
        public string message;
        public void Trigger(string messageOverride)
        {
            InvokeEvent(() =>
            {
                Debug.Log(messageOverride, gameObject);
            });
        }

        public void Trigger(Object messageOverride)
        {
            InvokeEvent(() =>
            {
                Debug.Log(messageOverride, gameObject);
            });
        }

        public void Trigger()
        {
            InvokeEvent(() =>
            {
                Debug.Log(message, gameObject);
            });
        }
    }
}
