/*
 * Pauses the editor with Debug.Break when triggered, through InvokeEvent.
 */
using UnityEngine;
using Assets.Scripts.Other.Attributes;

namespace Assets.Scripts.Behaviours.Interaction.Actions
{
    [MonoDoc("Pauses the game from the editor")]
    public class DebugBreakAction : InteractionEvent
    {
        public void Trigger()
        {
            InvokeEvent(() => Debug.Break());
        }
    }
}
