using Assets.Scripts.Other.Entities;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [MonoDoc("Checked by AI every frame. When alerted, AI should 'wake up' and see the target.")]
    public class AlertAiAction : InteractionEvent
    {
        GameObject alertTarget;
        /// <summary>
        /// Cleared in LateUpdate, so CheckAndReset can consume the alert once per frame.
        /// </summary>
        bool checkedThisFrame;

        /// <summary>
        /// Alerts this AI, causing its target to be the gameobject
        /// </summary>
        public void Alert(GameObject target)
        {
            // Sets the target directly, without going through InvokeEvent as the strike overload
            // does.
            alertTarget = target;
        }

        /// <summary>
        /// Alerts this AI, causing its target to be the cause of the strike
        /// </summary>
        public void Alert(StrikeInfo strike)
        {
            InvokeEvent(() =>
            {
                alertTarget = strike.Cause;
            });
        }

        void LateUpdate()
        {
            checkedThisFrame = false;
        }

        /// <summary>
        /// Used in AI conditions. Returns an alert target if there is one, then resets it.
        /// </summary>
        public GameObject CheckAndReset()
        {
            // A second check in the same frame logs an error and returns null, leaving any pending
            // target for the next frame.
            if(checkedThisFrame)
            {
                Debug.LogError("EntityAlerter was already checked once this frame", gameObject);
                return null;
            }
            GameObject ret = alertTarget;
            checkedThisFrame = true;
            alertTarget = null;
            return ret;
        }
    }
}
