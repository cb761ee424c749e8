/*
 * Passes a cause GameObject, such as the one SpawnPooledObject hands over after spawning, to its
 * event, subject to this component's trigger settings.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    public class ObjectSpawnedTrigger : InteractionEvent
    {
        public ObjectSpawnedEvent events;

        public void Trigger(GameObject cause)
        {
            InvokeEvent(() =>
            {
                events.Invoke(cause);
            });
        }
    }

    [Serializable]
    public class ObjectSpawnedEvent : UnityEvent<GameObject>
    {
    }
}
