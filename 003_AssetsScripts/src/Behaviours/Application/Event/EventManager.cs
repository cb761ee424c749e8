using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using UnityEngine;
using Logger = Assets.Scripts.Other.Application.Logging.Logger;

namespace Assets.Scripts.Behaviours.Application.Event {

    /// <summary>
    /// Manages the event system. Listeners register for a GameEvent type,
    /// optionally restricted to one or more contexts, and are called when
    /// an event of that type is triggered.
    /// </summary>
    [MonoDoc("Manages the event system. See XML docs for more details.")]
    [RequireComponent(typeof(NetworkEventCaller))]
    public class EventManager : MonoBehaviour {

        /// <summary>
        /// Keyed by the event's runtime type. Each subject has at most one entry per type, and
        /// extra contexts are merged into that entry.
        /// </summary>
        private static Dictionary<Type, List<Listener>> eventListenerByType;
        private static EventManager instance;

        public bool debug;

        /// <summary>
        /// Triggers an event on every listener of its type.
        /// </summary>
        public static void Trigger<T>(T evt) where T : GameEvent {
            PrivateTrigger(evt, null, null, false);
        }

        /// <summary>
        /// Triggers an event on every listener of its type, except dontCallSelf.
        /// </summary>
        public static void Trigger<T>(T evt, IEventListener dontCallSelf) where T : GameEvent {
            PrivateTrigger(evt, null, dontCallSelf, false);
        }

        /// <summary>
        /// Triggers an event on the listeners whose contexts match the given context.
        /// </summary>
        public static void Trigger<T>(T evt, object context) where T : GameEvent {
            if (context == null)
                Logger.Info("Trigger provided a null context - too many events may be called");
            PrivateTrigger(evt, context, null, false);
        }

        /// <summary>
        /// Triggers an event on the listeners whose contexts match the given context, except dontCallSelf.
        /// </summary>
        public static void Trigger<T>(T evt, object context, IEventListener dontCallSelf) where T : GameEvent {
            if (context == null)
                Logger.Info("Trigger provided a null context - too many events may be called");
            PrivateTrigger(evt, context, dontCallSelf, false);
        }

        /// <summary>
        /// Triggers an event whose type is only known at runtime. The handling
        /// method is looked up by reflection.
        /// </summary>
        public static void TriggerReflective(GameEvent evt, object context) {
            PrivateTrigger(evt, context, null, true);
        }

        private static void PrivateTrigger<T>(T evt, object context, IEventListener dontCallSelf, bool reflectiveTrigger) where T : GameEvent {
            // Listeners are looked up by the event's runtime type, not by T. A call made with a
            // base-type T reaches listeners of the derived type, which must then cast to
            // EventListener<T>.
            EnsureContains(evt.GetType());
            DebugMessage("Got Event Trigger: " + evt + " on context: " + context);
            List<Listener> listeners = eventListenerByType[evt.GetType()];

            // Copy, since listeners may register or unregister while handling the event
            List<Listener> listenersCopy = new List<Listener>(listeners);
            foreach (Listener listener in listenersCopy) {
                // Compared by reference.
                if (listener.Subject == dontCallSelf)
                    continue;
                if (!CheckContextMatch(listener.Contexts, context))
                    continue;

                // Reflective triggers skip the casts below, and the handler is chosen from the
                // event's runtime type instead.
                if (reflectiveTrigger) {
                    ReflectiveTrigger(listener.Subject, evt);
                    continue;
                }

                EventListener<T> typedListener = listener.Subject as EventListener<T>;
                if (typedListener == null) {
                    // Listeners registered through RegisterListenerReflective implement
                    // EventListener<GameEvent>. They receive the event through this path whatever
                    // its concrete type.
                    EventListener<GameEvent> genericListener = listener.Subject as EventListener<GameEvent>;
                    if (genericListener != null) {
                        genericListener.HandleEvent(evt);
                        continue;
                    }
                }

                if (typedListener == null) {
                    Logger.Error("Unable to cast " + listener.Subject.GetType() + " to event EventListener<" + typeof(T) + ">");
                } else {
                    DebugMessage("\tTriggering on " + typedListener);
                    typedListener.HandleEvent(evt);
                }
            }
        }

        private static void ReflectiveTrigger(IEventListener subject, GameEvent evt) {
            // Only a public HandleEvent whose parameter is exactly the runtime event type is
            // found. An explicit interface implementation is not public, so it is not matched.
            MethodInfo handleMethod = subject.GetType().GetMethod("HandleEvent", new Type[] { evt.GetType() });
            if (handleMethod == null) {
                Debug.LogError("Unable to find handling method for " + evt.GetType().Name + " in " + subject.GetType().Name);
                return;
            }
            // An exception from the handler arrives wrapped in TargetInvocationException and stops
            // the remaining listeners.
            handleMethod.Invoke(subject, new object[] { evt });
        }

        void Awake() {
            // Static state is rebuilt here, so listeners must register after this runs, and a
            // later EventManager's Awake discards every registration.
            eventListenerByType = new Dictionary<Type, List<Listener>>();
            instance = this;
        }

        // A listener without contexts listens to every context
        private static bool CheckContextMatch(List<object> contexts, object target) {
            if (contexts.Count < 1)
                return true;
            // A null trigger context reaches only listeners that have no contexts.
            if (target == null)
                return false;
            // Contains uses Equals, so equal objects match, not only the same instance.
            return contexts.Contains(target);
        }

        /// <summary>
        /// Registers a listener for events of type T in every context.
        /// </summary>
        public static void RegisterListener<T>(EventListener<T> subject) where T : GameEvent {
            PrivateRegisterListener(subject, null);
        }

        /// <summary>
        /// Registers a listener for events of type T in the given context.
        /// </summary>
        public static void RegisterListener<T>(EventListener<T> subject, object context) where T : GameEvent {
            if (context == null)
                Logger.Warning("EventListener provided a null context - too many events may be listened for");
            PrivateRegisterListener(subject, context);
        }

        /// <summary>
        /// Registers a listener for the GameEvent type with the given name.
        /// </summary>
        public static void RegisterListenerReflective(EventListener<GameEvent> subject, string typeName, object context) {
            // Without an assembly-qualified name, Type.GetType searches only the calling assembly
            // and mscorlib.
            Type eventType = Type.GetType(typeName);
            if (eventType == null || !typeof(GameEvent).IsAssignableFrom(eventType)) {
                Logger.Error("Type '" + typeName + " is not a GameEvent!");
                return;
            }
            EnsureContains(eventType);
            RegisterListenerType(eventType, subject, context);
        }

        private static void PrivateRegisterListener<T>(EventListener<T> subject, object context) where T : GameEvent {
            DebugMessage("Registering listener " + subject + " with context: " + context);
            EnsureContains(typeof(T));
            RegisterListenerType(typeof(T), subject, context);
        }

        private static void RegisterListenerType(Type type, IEventListener subject, object context) {
            List<Listener> listeners = eventListenerByType[type];

            // Already registered: only add the new context
            Listener existing = listeners.FirstOrDefault(listener => listener.Subject == subject);
            if (existing != null) {
                // A null context does not widen an existing entry. A subject first registered with
                // a context stays restricted to its contexts.
                if (context != null && !existing.Contexts.Contains(context))
                    existing.Contexts.Add(context);
                return;
            }

            List<object> contexts = new List<object>();
            if (context != null)
                contexts.Add(context);
            listeners.Add(new Listener(subject, contexts));
        }

        /// <summary>
        /// Removes a listener for events of type T.
        /// </summary>
        public static void UnregisterListener<T>(EventListener<T> subject) where T : GameEvent {
            DebugMessage("Removing listener: " + subject);
            List<Listener> listeners;
            // Removes the subject's whole entry for T, including every context it was registered
            // with.
            if (!eventListenerByType.TryGetValue(typeof(T), out listeners) || listeners == null)
                return;
            foreach (Listener listener in listeners) {
                if (listener.Subject == subject) {
                    // Returning right after Remove means the enumerator never advances over the
                    // changed list.
                    listeners.Remove(listener);
                    return;
                }
            }
        }

        private static void EnsureContains(Type type) {
            if (!eventListenerByType.ContainsKey(type))
                eventListenerByType.Add(type, new List<Listener>());
        }

        private static void DebugMessage(string message) {
            if (instance.debug)
                Logger.Info("Event Manager: " + message);
        }
    }

    /// <summary>
    /// A registered listener and the contexts it listens to.
    /// </summary>
    internal class Listener {

        public Listener(IEventListener eventListener, List<object> contexts) {
            Subject = eventListener;
            Contexts = contexts;
        }

        public IEventListener Subject { get; private set; }

        public List<object> Contexts { get; private set; }
    }
}
