/*
 * Polls a midair tester every frame and fires airedEvents or groundedEvents only when the state
 * flips. The starting state is sampled in Start without firing anything. A MidairTester on this
 * object takes priority over a RayMidairTester; with neither present, IsMidair throws from Start
 * onward.
 */
using Assets.Scripts.Behaviours.CharacterUtils.Helpers;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.Interaction.Triggers
{
    [MonoDoc("Calls events when midair tester changes it's returned value")]
    public class GroundStateChanged : InteractionEvent
    {
        public UnityEvent groundedEvents;
        public UnityEvent airedEvents;

        private MidairTester midairA;
        private RayMidairTester midairB;
        private bool previousAiredState;

        private void Start()
        {
            midairA = GetComponent<MidairTester>();
            midairB = GetComponent<RayMidairTester>();
            previousAiredState = IsMidair();
        }

        private void Update()
        {
            var iNewAired = IsMidair();
            if (iNewAired == previousAiredState) return;

            if (iNewAired)
                InvokeEvent(airedEvents.Invoke);
            else InvokeEvent(groundedEvents.Invoke);

            // The new state is stored even if trigger settings suppress or delay the event, so a
            // blocked transition is not retried.
            previousAiredState = iNewAired;
        }

        private bool IsMidair()
        {
            if (midairA)
                return midairA.IsMidair;
            if (midairB)
                return midairB.IsMidair;
            throw new MissingComponentException("No midair tester!");
        }
    }
}
