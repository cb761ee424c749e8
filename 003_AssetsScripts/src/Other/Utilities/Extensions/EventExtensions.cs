/*
 * Gizmo helper that draws a line from a transform to the target of each persistent,
 * Inspector-assigned listener of a UnityEvent. It must be called where Gizmos drawing works, such
 * as OnDrawGizmos.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Scripts.Other.Utilities.Extensions
{
    public static class EventExtensions
    {
        /// <summary>
        /// Draws a gizmo line from the given transform to every object the event calls
        /// </summary>
        public static void DrawLinks(this UnityEventBase evt, Transform from, Color color)
        {
            Gizmos.color = color;

            for (int i = 0; i < evt.GetPersistentEventCount(); i++)
            {
                Object target = evt.GetPersistentTarget(i);
                // A GameObject target and a Component target both resolve to a transform; any
                // other object type, or no target, gives null and draws nothing.
                Transform to = target is GameObject ? ((GameObject) target).transform
                             : target is Component ? ((Component) target).transform
                             : null;

                if (to != null)
                {
                    Gizmos.DrawLine(from.position, to.position);
                }
            }
        }
    }
}
