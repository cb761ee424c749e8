using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    /// <summary>
    /// Triggered when the behaviour tree of the AI it sits on calls its key (see RainActions.CallUnityEvents).
    /// </summary>
    [MonoDoc("Triggered when the AI's behaviour tree calls this trigger's key")]
    public class RAINTrigger : InteractionEvent
    {
        public string eventKey;

        public EventUnityEvent unityActions;

        public void Invoke(string key)
        {
            Invoke(key, gameObject);
        }

        public void Invoke(string key, GameObject obj)
        {
            if (key == eventKey)
                InvokeEvent(() => unityActions.Invoke(obj));
        }
    }
}
