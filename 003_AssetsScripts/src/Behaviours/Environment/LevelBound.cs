/*
 * Publishes a LevelBoundHit event through EventManager whenever a collider whose object carries
 * any of detectTags enters this trigger. The event carries that collider, which is set once in its
 * constructor.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using Assets.Scripts.Other.Utilities.HorseTag;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Environment
{
    [NearObsolete("Function will be replicated by trigger-action system")]
    public class LevelBound : MonoBehaviour
    {
        public HorseTagEnum[] detectTags;

        private void OnTriggerEnter(Collider c)
        {
            if (HorseTagManager.ObjectHasAnyTag(c.gameObject, detectTags))
                EventManager.Trigger(new LevelBoundHit(c));
        }
    }

    public class LevelBoundHit : GameEvent
    {
        public LevelBoundHit(Collider collider)
        {
            Collider = collider;
        }

        public Collider Collider { get; private set; }
    }
}
