/*
 * Event carrying the struck EntityHitBox and the StrikeInfo for one melee hit. MeleeAudio,
 * MeleeDamage and MeleeParticles listen for it on the weapon's gameObject.
 */
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Entities;

namespace Assets.Scripts.Behaviours.CharacterUtils.Melee
{
    public class MeleeStrikeEvent : GameEvent
    {
        public EntityHitBox Target
        {
            get;
            private set;
        }

        public StrikeInfo StrikeInfo
        {
            get;
            private set;
        }

        public MeleeStrikeEvent(EntityHitBox target, StrikeInfo strikeInfo)
        {
            Target = target;
            StrikeInfo = strikeInfo;
        }
    }
}
