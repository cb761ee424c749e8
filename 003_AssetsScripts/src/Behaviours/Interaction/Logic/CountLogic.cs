/*
 * Counts incoming triggers and forwards one event once the count reaches countToSend, then applies
 * the reset mode: disable itself, count again from zero, or keep sending on every later trigger.
 * Trigger does not pass through InvokeEvent, so trigger settings have no effect here.
 */
using System;
using Assets.Scripts.Other.Attributes;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Logic
{
    /// <summary>
    /// Logic wrapper that only allows a trigger to fire after countToSend has been reached
    /// </summary>
    [MonoDoc("This logic must recieve x number of events before passing one on")]
    public class CountLogic : InteractionEvent
    {
        public int countToSend;

        public ResetMode mode;

        public UnityEvent events;
        private int count;

        public void Trigger()
        {
            count++;
            // With countToSend 3 and RESET_TO_ZERO, triggers 3, 6 and 9 send; with
            // SEND_EVERY_TIME, triggers 3, 4 and 5 all send.
            if (count >= countToSend)
            {
                DoSend();
            }
        }

        private void DoSend()
        {
            if (!enabled) return;

            events.Invoke();

            switch (mode)
            {
                case ResetMode.NEVER_SEND_AGAIN:
                    enabled = false;
                    break;
                case ResetMode.RESET_TO_ZERO:
                    count = 0;
                    break;
                case ResetMode.SEND_EVERY_TIME:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
