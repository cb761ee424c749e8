/*
 * When triggered, adds a fixed amount of experience to the target's PlayerExperienceTracker inside
 * InvokeEvent.
 */
using Assets.Scripts.Behaviours.Player.Mechanics;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    public class AddExperience : InteractionEvent
    {
        public int amount;

        public void Trigger(GameObject target)
        {
            InvokeEvent(() =>
            {
                target.GetComponent<PlayerExperienceTracker>().AddExperience(amount);
            });
        }
    }
}
