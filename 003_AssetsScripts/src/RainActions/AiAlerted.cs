using UnityEngine;

using RAIN.Core;
using RAIN.Entities;
using RAIN.Action;
using RAIN.Representation;

using Assets.Scripts.Behaviours.Interaction.Actions;
using Assets.Scripts.Behaviours.AI;

namespace Assets.Scripts.RainActions
{
    /// <summary>
    /// AiAlerted
    /// 
    /// Checks to see if the AI has been alerted and stores the result in a variable.
    /// </summary>
    [RAINAction]
    public class AiAlerted : RAINAction
    {
        public Expression targetVariable;

        private AlertAiAction alert;

        public AiAlerted()
        {
        }

        /// <see cref="Start"/>
        public override void Start(AI ai)
        {
            // The component is looked up once and reused on later runs of this action.
            if (alert != null) { return; }

            alert = ai.Body.GetComponent<AlertAiAction>();
        }

        /// <see cref="Execute"/>
        public override ActionResult Execute(AI ai)
        {
            GameObject target = alert.CheckAndReset();
            if (target == null)
            {
                // A null result fails the node, so the behaviour tree can take another branch.
                return ActionResult.FAILURE;
            }

            // The object stored is the one holding the EntityRig, not the alerted object itself.
            // The target must have an EntityRig in its hierarchy.
            GameObject model = target.GetComponentInChildren<EntityRig>().gameObject;
            ai.WorkingMemory.SetItem<GameObject>(targetVariable.VariableName, model);

            return ActionResult.SUCCESS;
        }
    }
}
