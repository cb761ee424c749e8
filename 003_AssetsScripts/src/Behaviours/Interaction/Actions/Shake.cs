/*
 * Tips the object by a fixed angle when struck and eases it back to its resting rotation each
 * frame. Trigger records the resting rotation only when no shake is running, so repeated hits
 * stack on the original pose rather than capturing a tilted one. Update snaps exactly to rest once
 * within recoveryCompleteAngle degrees.
 */
using System;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Other.SelectorSystem;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [Serializable]
    [SelectableSerializable]
    public class Shake : InteractionEvent
    {
        private bool shaking;

        public float effect = 50f;
        public float recoveryLerpSpeed = 10f;
        public float recoveryCompleteAngle = 5f;
        private Quaternion originalRotation;

        private void Update()
        {
            if (!shaking)
                return;

            transform.rotation = Quaternion.Lerp(transform.rotation, originalRotation, recoveryLerpSpeed * Time.deltaTime);

            if (Quaternion.Angle(transform.rotation, originalRotation) < recoveryCompleteAngle)
            {
                transform.rotation = originalRotation;
                shaking = false;
            }
        }

        private void Pivot(Vector3 direction, float angle)
        {
            var target = transform.position;
            // The strike direction turned a quarter-turn about world up gives the tipping axis, so
            // the object leans along the line of the hit.
            var axis = Quaternion.AngleAxis(90f, Vector3.up) * direction;

            transform.RotateAround(target, axis, angle);
        }

        public void Trigger(StrikeInfo strikeInfo)
        {
            InvokeEvent(() =>
            {
                if (!shaking)
                    originalRotation = transform.rotation;
                shaking = true;
                Pivot(strikeInfo.Direction, effect);
            });
        }
    }
}
