using UnityEngine;

using RAIN.Core;
using RAIN.Action;
using RAIN.Representation;

using Assets.Scripts.Other.Utilities.Extensions;
using Assets.Scripts.Behaviours.AI;

namespace Assets.Scripts.RainActions
{
    /// <summary>
    /// TurretControl.cs
    /// 
    /// Stores whether the AI wants to shoot or not based on a boolean.
    /// The actual code controlling shooting is done within the TurretAI.
    /// </summary>
    [RAINAction]
    public class TurretControl : RAINAction
    {
        public Expression targetGameObject;
        public Expression beginBool;

        private TurretAI turretAI;
        
        public TurretControl()
        {
        }

        /// <see cref="Start"/>
        public override void Start(AI ai)
        {
            // The component is looked up once and reused on later runs.
            if (turretAI != null) { return; }

            turretAI = ai.Body.GetComponent<TurretAI>();
        }

        /// <see cref="Execute"/>
        public override ActionResult Execute(AI ai)
        {
            GameObject target = targetGameObject.GetValue<GameObject>(ai);
            bool begin = beginBool.GetValue<bool>(ai);

            // The action succeeds at once. Shooting continues inside TurretAI until EndShooting is
            // called. The target may be null.
            if (begin)
            {
                turretAI.BeginShooting(target);
            }
            else
            {
                turretAI.EndShooting();
            }

            return ActionResult.SUCCESS;
        }
    }
}
