/*
 * Subscribes to a named game event in Start and forwards each event it receives to the UnityEvent
 * as its Cause GameObject, through InvokeEvent so trigger settings apply. Registration happens in
 * Start, so events raised before this component's Start are not seen.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    /// <summary>
    /// Gives an editor view into the event system. Can also parse codeground code into events.
    /// </summary>
    [MonoDoc("Triggered when an event is called")]
    public class EventTrigger : InteractionEvent, EventListener<GameEvent>
    {
        public EventSelector selection;

        [MonoDoc("Lock event listening to a specific context. If left null, only global (no context) events will be listened for")]
        public Object context;

        public EventUnityEvent unityActions;

        public void Start()
        {
            EventManager.RegisterListenerReflective(this, selection.eventName, context);
        }

        public void HandleEvent(GameEvent evt)
        {
            InvokeEvent(() => unityActions.Invoke(evt.Cause));
        }
    }

    [System.Serializable]
    public class EventUnityEvent : UnityEvent<GameObject>
    {
    }
}
