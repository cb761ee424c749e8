/*
 * Fires a named Mecanim trigger parameter on an Animator found under a configured GameObject. The
 * animator and the parameter name are resolved in Start and reused by every Execute.
 */
using UnityEngine;

using RAIN.Core;
using RAIN.Action;
using RAIN.Representation;

using Assets.Scripts.Other.Utilities.Extensions;

namespace Assets.Scripts.RainActions
{
    /// <summary>
    /// MecanimTrigger
    /// 
    /// Sets a Mecanim trigger parameter.
    /// </summary>
    [RAINAction]
    public class MecanimTrigger : RAINAction
    {
        public Expression parameterName;
        public Expression animatorGameObject;

        private Animator animator;
        private string parameterNameString;
        
        public MecanimTrigger()
        {
        }
        
        /// <see cref="Start"/>
        public override void Start(AI ai)
        {
            // These values are resolved again on every Start, with no guard, so changes to either
            // expression take effect the next time the action starts.
            GameObject animatorObject   = animatorGameObject.GetValue<GameObject>(ai);
            animator                    = animatorObject.GetComponentInChildren<Animator>();
            parameterNameString         = parameterName.GetValue<string>(ai);
        }
        
        /// <see cref="Execute"/>
        public override ActionResult Execute(AI ai)
        {
            // The action succeeds immediately after setting the trigger and does not wait for the
            // animation.
            animator.SetTrigger(parameterNameString);
            return ActionResult.SUCCESS;
        }
    }
}
