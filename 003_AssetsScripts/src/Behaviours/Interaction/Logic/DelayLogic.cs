/*
 * Forwards its events after waiting time seconds, starting an independent wait per trigger so
 * overlapping triggers each fire. With useSurrogateCoroutine the wait is started through
 * CoroutineCreator instead of on this component, whose own coroutines stop if its GameObject is
 * deactivated.
 */
using System.Collections;
using Assets.Scripts.Behaviours.Utilities;
using Assets.Scripts.Other.Attributes;
using UnityEngine.Events;

namespace Assets.Scripts.Behaviours.Interaction.Logic
{
    /// <summary>
    /// Wait x seconds before sending an event.
    /// </summary>
    [MonoDoc("This logic will wait x time before passing along an event")]
    public class DelayLogic : InteractionEvent
    {
        public float time;

        public bool useSurrogateCoroutine;

        public UnityEvent events;

        public void Trigger()
        {
            if (!enabled) return;

            if(useSurrogateCoroutine)
                CoroutineCreator.CreateCoroutine(Delay());
            else
                StartCoroutine(Delay());
        }

        private IEnumerator Delay()
        {
            yield return new UnityEngine.WaitForSeconds(time);
            events.Invoke();
        }
    }
}
