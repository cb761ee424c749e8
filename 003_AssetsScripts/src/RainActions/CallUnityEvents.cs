/*
 * Finds every RAINTrigger on the AI body and its children once, then on each execution passes an
 * event key to each of them, along with an optional GameObject when one is set.
 */
using UnityEngine;

using RAIN.Core;
using RAIN.Action;
using RAIN.Representation;

using Assets.Scripts.Behaviours.Interaction.Triggers;

using Assets.Scripts.Other.Utilities.Extensions;

namespace Assets.Scripts.RainActions
{
    /// <summary>
    /// CallUnityEvents
    /// 
    /// Invokes an event on the body of the AI.
    /// </summary>
    [RAINAction]
    public class CallUnityEvents : RAINAction
    {
        public Expression eventKey;
        public Expression optionalObject;

        private RAINTrigger[] triggers;

        public CallUnityEvents()
        {
        }

        public override void Start(AI ai)
        {
            if (triggers != null) return;
            // This returns an empty array when no triggers exist, so Execute then invokes nothing
            // but still reports success.
            triggers = ai.Body.GetComponentsInChildren<RAINTrigger>();
        }

        public override ActionResult Execute(AI ai)
        {
            foreach (RAINTrigger trigger in triggers)
            {
                // Both expressions are evaluated again for each trigger inside the loop, not once
                // per Execute.
                string key = eventKey.GetValue<string>(ai);

                GameObject obj = optionalObject.GetValue<GameObject>(ai);
                // Unity's bool conversion treats a destroyed GameObject like null, so that case
                // falls through to the key-only overload.
                if (obj)
                    trigger.Invoke(key, obj);
                else
                    trigger.Invoke(key);
            }

            return ActionResult.SUCCESS;
        }
    }
}
