/*
 * Destroys the GameObject this action sits on, not a target.
 */
using UnityEngine;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    public class DestroyAction : InteractionEvent
    {
        public void Trigger()
        {
            InvokeEvent(() =>
            {
                Destroy(gameObject);
            });
        }
    }
}
