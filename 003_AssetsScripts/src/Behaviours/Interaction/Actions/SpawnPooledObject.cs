/*
 * Takes an instance from a shared pool, places it relative to this object through the inheritor,
 * then passes the instance to spawnEvents. If the instance has an ObjectSpawnedTrigger in its
 * children, that trigger is fired with the cause, which is null when the parameterless Trigger was
 * used. Both overloads go through InvokeEvent, so trigger settings apply.
 */
using System;
using Assets.Scripts.Behaviours.Interaction.Triggers;
using Assets.Scripts.Behaviours.Pools;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Serializable.Utilities;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    public class SpawnPooledObject : InteractionEvent
    {
        public GenericObjectPool centralPool;
        public TransformInheritor inheritor;

        public SpawnPooledEvent spawnEvents;

        [DefaultEventAction]
        public void Trigger(GameObject cause)
        {
            InvokeEvent(() => DoTrigger(cause));
        }

        public void Trigger()
        {
            InvokeEvent(() => DoTrigger(null));
        }

        private void DoTrigger(GameObject cause)
        {
            var instance = centralPool.Load();
            inheritor.ApplyTransform(instance.transform, transform);

            spawnEvents.Invoke(instance);

            var spawnedTrigger = instance.GetComponentInChildren<ObjectSpawnedTrigger>();
            if (spawnedTrigger)
                spawnedTrigger.Trigger(cause);
        }

        private void OnDrawGizmosSelected()
        {
        }
    }

    [Serializable]
    public class SpawnPooledEvent : UnityEvent<GameObject>
    {
    }
}
