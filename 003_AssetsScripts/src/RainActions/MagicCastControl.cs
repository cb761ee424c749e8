/*
 * Starts or stops spellcasting on the AI body's SpellControlAI according to a bool expression,
 * passing the target when starting.
 */
using UnityEngine;

using RAIN.Core;
using RAIN.Action;
using RAIN.Representation;

using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Behaviours.AI;

namespace Assets.Scripts.RainActions
{
    [RAINAction]
    public class MagicCastControl : RAINAction
    {
        public Expression targetGameObject;
        public Expression beginBool;

        private SpellControlAI magicAI;

        public MagicCastControl()
        {
        }

        public override void Start(AI ai)
        {
            // There is no null guard here, so the component is fetched again every time Start
            // runs.
            magicAI = ai.Body.GetComponent<SpellControlAI>();
        }

        public override ActionResult Execute(AI ai)
        {
            // The target is read even when ending the cast, where it goes unused.
            GameObject target = targetGameObject.GetValue<GameObject>(ai);
            bool begin = beginBool.GetValue<bool>(ai);

            if (begin)
            {
                magicAI.BeginCasting(target);
            }
            else 
            {
                magicAI.EndCasting();
            }

            // The action reports success whether casting began or ended.
            return ActionResult.SUCCESS;

        }
    }
}
