/*
 * Decides whether the AI body can hit a target and writes that bool into working memory under a
 * configured variable name. Start reads every setting once, guarded by the started flag, so later
 * changes to those expressions have no effect. Only the target is read again on each Execute. The
 * range test and the line-of-sight test each run only when enabled, and either one failing makes
 * the result false.
 */
using UnityEngine;

using RAIN.Core;
using RAIN.Action;
using RAIN.Representation;
using Assets.Scripts.Other.Utilities.Extensions;

namespace Assets.Scripts.RainActions
{
    /// <summary>
    /// CanHitTarget
    /// 
    /// Checks if the character has a line-of-sight to a GameObject for melee or ranged attacks.
    /// </summary>
    [RAINAction]
    public class CanHitTarget : RAINAction
    {
        public Expression target;
        public Expression useRaycast;
        public Expression raycastFrom;
        public Expression raycastLayerCullName;
        public Expression useRange;
        public Expression range;
        public Expression outputVariable;

        private bool useRaycastBool;
        private LayerMask raycastLayerCull;
        private Transform raycastFromTransform;
        private bool useRangeBool;
        private float rangeFloat;
        private string outputVariableString;
        private Transform thisTransform;
        /// <summary>
        /// Set on the first Start so that later Start calls keep the values cached the first time.
        /// </summary>
        private bool started;

        public CanHitTarget()
        {
        }

        /// <see cref="Start"/>
        public override void Start(AI ai)
        {
            if (started) return;

            started = true;
            useRaycastBool          = useRaycast.GetValue<bool>(ai);
            raycastLayerCull        = CreateLayerMask(ai);
            raycastFromTransform    = raycastFrom.GetValue<GameObject>(ai).transform;
            useRangeBool            = useRange.GetValue<bool>(ai);
            rangeFloat              = range.GetValue<float>(ai);
            outputVariableString    = outputVariable.GetValue<string>(ai);
            thisTransform           = ai.Body.transform;
        }
	
        /// <see cref="Execute"/>
        public override ActionResult Execute(AI ai)
        {
            GameObject targetGameObject = target.GetValue<GameObject>(ai);
            if (targetGameObject == null)
            {
                // A missing target fails the action and leaves the output variable unchanged.
                return ActionResult.FAILURE;
            }
            Transform targetTransform = targetGameObject.transform;
            // With both checks disabled, the result stays true for any non-null target.
            bool canHit = true;
            if (useRangeBool && !IsInRange(targetTransform))
            {
                canHit = false;
            }
            if (useRaycastBool && !CanSee(targetTransform))
            {
                canHit = false;
            }
            ai.WorkingMemory.SetItem<bool>(outputVariableString, canHit);
            // Success only means a result was stored; the actual answer is in the output variable.
            return ActionResult.SUCCESS;
        }

        private bool IsInRange(Transform targetTransform)
        {
            float thatDistance = Vector3.Distance(thisTransform.position, targetTransform.position);
            // The comparison is strict, so with range 5 a target exactly 5 units away counts as
            // out of range. Distance is measured from the body, not from raycastFrom.
            return thatDistance < rangeFloat;
        }

        private bool CanSee(Transform targetTransform)
        {
            Vector3 myPosition = raycastFromTransform.position;
            Vector3 thatPosition = targetTransform.position;
            // Any collider on a layer in the mask between the two points blocks sight, which can
            // include the target's own collider if its layer is in the mask.
            return !Physics.Linecast(myPosition, thatPosition, raycastLayerCull);
        }

        private LayerMask CreateLayerMask(AI ai)
        {
            string expressionResult = raycastLayerCullName.GetValue<string>(ai);
            LayerMask layerMask = (LayerMask) LayerMask.NameToLayer(expressionResult);
            // Flipping the single bit makes the mask test every layer except the named one; for
            // example, layer 8 gives all bits set except bit 8.
            layerMask = ~(1 << layerMask.value);
            return layerMask;
        }
    }
}
