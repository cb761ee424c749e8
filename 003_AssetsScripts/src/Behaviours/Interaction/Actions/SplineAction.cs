/*
 * Starts the SplineController on this object following its spline, passing null, this object's own
 * transform or a caller-supplied target depending on the entry point used. The controller is
 * looked up in Start, so these calls rely on Start having run.
 */
using Assets.Scripts.Behaviours.Utilities.Spline;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [RequireComponent(typeof(SplineController))]
    public class SplineAction : InteractionEvent
    {
        SplineController spline;

        private void Start()
        {
            spline = GetComponent<SplineController>();
        }

        public void Trigger()
        {
            InvokeEvent(() =>
            {
                spline.FollowSpline(null);
            });
        }

        public void TriggerSelf()
        {
            InvokeEvent(() =>
            {
                spline.FollowSpline(transform);
            });
        }

        public void Trigger_Targeted(Transform target)
        {
            InvokeEvent(() =>
            {
                spline.FollowSpline(target);
            });
        }
    }
}
