/*
 * Per-component settings that InteractionEvent reads to gate, delay and limit triggers.
 * maxTriggers drops by one on each accepted trigger and, when resetTriggers is set, is given back
 * after restoreTriggerTime seconds; -1 removes the limit.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction
{
    [Serializable]
    public class TriggerSettings
    {
        [TooltipAttribute("Delay in seconds before invoking an action. A delay of < 0.001 will invoke instantly (on the same frame)")]
        public float delaySeconds = 0;
        [TooltipAttribute("This event is invoked instantly, no matter the conditions.")]
        public UnityEvent forcedEvent;
        public bool resetTriggers;
        [TooltipAttribute("Cancels a trigger when the GameObject is inactive in the hierarchy. Check is performed before delay.")]
        public bool cancelWhenDisabled = true;

        [TooltipAttribute("Max times a trigger can be called. -1 is infinite.")]
        public int maxTriggers = -1;
        public float restoreTriggerTime = 15;
    }
}
