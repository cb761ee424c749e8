/*
 * Invokes its events several times in a row, synchronously, per trigger: either the fixed setCount
 * or a count chosen at random on each trigger.
 */
using System;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Logic
{
    /// <summary>
    /// Logic wrapper that triggers an event by x amount
    /// </summary>
    [MonoDoc("This logic will trigger targets x number of times when triggered")]
    public class LoopLogic : InteractionEvent
    {
        [Selector]
        public LoopCount countType;

        [ShowOnSelection(0)]
        public int setCount;

        [ShowOnSelection(1)]
        public int minCount;
        [ShowOnSelection(1)]
        public int maxCount;

        public UnityEvent events;

        public void Trigger()
        {
            if (!enabled) return;
            int count;

            if (countType == LoopCount.SET)
                count = setCount;
            else if (countType == LoopCount.RANDOM)
                count = UnityEngine.Random.Range(minCount, maxCount + 1);
            else throw new NotImplementedException();

            // A count of zero or less invokes nothing.
            for (int i = 0; i < count; i++)
            {
                events.Invoke();
            }
        }
    }
}
