/*
 * When triggered, heals the target's Entity by a fixed amount inside InvokeEvent.
 */
using Assets.Scripts.Behaviours.Entities;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    public class AddHealth : InteractionEvent
    {
        public int amount;

        public void Trigger(GameObject target)
        {
            InvokeEvent(() =>
            {
                target.GetComponent<Entity>().Heal(amount);
            });
        }
    }
}
