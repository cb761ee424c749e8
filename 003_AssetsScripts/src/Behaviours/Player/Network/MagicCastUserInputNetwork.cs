/*
 * Relays local spell-cast input to the other players and replays it on their copies as
 * SpellCastInput events. A press sends the aim direction and a release sends an end message, but
 * holds are not sent. The remote copy instead raises a HOLD event every frame, with the start aim,
 * until the end message arrives.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Network;
using Assets.Scripts.Other.Player.InputEvents;
using TNet;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Network {

    [RequireComponent(typeof(TNObject))]
    public class MagicCastUserInputNetwork : TNBehaviour,EventListener<SpellCastInput> {

        private Vector3 startAim;
        /// <summary>
        /// True from a remote cast start until the matching remote end, which drives the
        /// synthesized HOLD events in Update.
        /// </summary>
        private bool hold;

        private void Start() {
            EventManager.RegisterListener<SpellCastInput>(this,gameObject);
        }

        public void HandleEvent(SpellCastInput evt) {
            switch(evt.Type) {
                case MagicInputType.DOWN:
                    tno.Send(MethodID.SPELL_CAST_START,Target.Others,evt.AimDirection);
                    break;
                // Not sent over the network, because receivers regenerate HOLD themselves.
                case MagicInputType.HOLD:
                    break;
                case MagicInputType.UP:
                    tno.Send(MethodID.SPELL_CAST_END,Target.Others);
                    break;
                default:
                    // Any other input type is rejected with an exception.
                    throw new System.ArgumentOutOfRangeException();
            }
        }

        [RFC(MethodID.SPELL_CAST_START)]
        private void RemoteCastStart(Vector3 aim) {
            EventManager.Trigger(new SpellCastInput(MagicInputType.DOWN,aim),gameObject,this);
            hold = true;
            startAim = aim;
        }

        private void Update() {
            if(hold)
                EventManager.Trigger(new SpellCastInput(MagicInputType.HOLD,startAim),gameObject,this);
        }

        [RFC(MethodID.SPELL_CAST_END)]
        private void RemoteCastEnd() {
            // The end message carries no aim, so the UP event reuses the aim stored at the start.
            EventManager.Trigger(new SpellCastInput(MagicInputType.UP,startAim),gameObject,this);
            hold = false;
        }
    }
}
