using System;
using System.Collections;
using Assets.Scripts.Other.Utilities;
using Assets.Scripts.Serializable.Properties;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction
{
    /// <summary>
    /// A single interaction event. This class handles triggering and allows us to overload the handling of those triggers.
    /// This allows us to use a special debug mode that traces the object that sent the event and the object recieving it so that we can form our codeweb.
    /// It further allows us to better set how triggers are triggered. Things like a trigger could have a delay/wait x seconds or fire only for the first x times and on
    /// x time restore after a period of time.
    /// </summary>
    public abstract class InteractionEvent : MonoBehaviour
    {
        public TriggerSettings eventSettings;
        public EmptySpace space;

        /// <summary>
        /// Begins the triggering of the interaction event.
        /// </summary>
        /// <param name="action">The action to trigger.</param>
        protected void InvokeEvent(Action action)
        {
            // forcedEvent always fires first, even when the trigger is then refused for lack of
            // triggers or inactivity.
            eventSettings.forcedEvent.Invoke();
            // -1 means unlimited. Any other value at or below zero means no triggers are left; for
            // example, 3 allows three triggers.
            if (eventSettings.maxTriggers != -1 && eventSettings.maxTriggers <= 0)
                return;

            if (eventSettings.cancelWhenDisabled && !gameObject.activeInHierarchy) //I know it looks redundant. We want to shortcut off of activity before going into the corotune because if the coroutine gets killed, the maxTriggers is killed too!
                return;

            if (eventSettings.maxTriggers != -1)
            {
                // Each consumed trigger schedules its own restore. With max 2 and restore 15, two
                // triggers at t=0 are both returned at t=15.
                if (eventSettings.resetTriggers)
                    StartCoroutine(TriggerReset(eventSettings.restoreTriggerTime));
                eventSettings.maxTriggers--;
            }

            if (eventSettings.delaySeconds > 0.001) //Hacky support for floats
                StartCoroutine(Delay(action));                    //we call the delay function
            else action();               
        }
        //Delays the action by x seconds
        private IEnumerator Delay(Action action)
        {
            // The delay runs on this object, so if the coroutine is stopped the action never runs,
            // though its trigger was already spent.
            yield return new WaitForSeconds(eventSettings.delaySeconds);
            action();
        }
        //Resets this script's max triggers in x seconds
        private IEnumerator TriggerReset(float time)
        {
            yield return new WaitForSeconds(time);
            eventSettings.maxTriggers++;
        }
    }
}
