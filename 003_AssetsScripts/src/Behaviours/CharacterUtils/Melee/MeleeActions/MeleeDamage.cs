/*
 * Turns each MeleeStrikeEvent raised for this gameObject into damage by passing the event's
 * StrikeInfo to the struck EntityHitBox's Strike method. The hit box decides what that strike
 * does.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Attributes;
using UnityEngine;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee.MeleeActions
{
    /// <summary>
    /// Damages objects that are struck by a melee weapon
    /// </summary>
    [MonoDoc("Damages objects that are struck by a melee weapon")]
    [RequireComponent(typeof(MeleeCollider))]
    public class MeleeDamage : MonoBehaviour, EventListener<MeleeStrikeEvent>
    {
        private void Start()
        {
            EventManager.RegisterListener<MeleeStrikeEvent>(this, gameObject);
        }

        public void HandleEvent(MeleeStrikeEvent evt)
        {
            evt.Target.Strike(evt.StrikeInfo);
        }
    }
}
