/*
 * Keeps the AI body's LookManager turned toward a target's position on each execution. The manager
 * is found in the body or its children once and then reused.
 */
using UnityEngine;

using RAIN.Core;
using RAIN.Action;
using RAIN.Representation;

using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Behaviours.CharacterUtils.Effects;

namespace Assets.Scripts.RainActions
{
    /// <summary>
    /// LookAtTarget
    /// 
    /// Cause the object the AIRig is attached to to look towards a GameObject.
    /// </summary>
    [RAINAction]
    class LookAtTarget : RAINAction
    {
        public Expression target;

        private LookManager controller;
        
        public LookAtTarget()
        {
        }

        /// <see cref="Start"/>
        public override void Start(AI ai)
        {
            // Unity's bool conversion on the component means the lookup runs again if the cached
            // manager has been destroyed.
            if (controller) return;
            controller = ai.Body.GetComponentInChildren<LookManager>();
        }

        /// <see cref="Execute"/>
        public override ActionResult Execute(AI ai)
        {
            GameObject targetObject = target.GetValue<GameObject>(ai);
            if (targetObject == null)
            {
                // Both branches return RUNNING, so this action never finishes on its own; a
                // missing target only skips this tick's update.
                return ActionResult.RUNNING;
            }
            
            controller.SetTargetDirection(targetObject.transform.position);

            return ActionResult.RUNNING;
        }
    }
}
