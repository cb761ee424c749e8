/*
 * Sends each local spell selection number to the other players. Their copies re-raise it as a
 * SpellSelectInput on this object.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Network;
using Assets.Scripts.Other.Player.InputEvents;
using TNet;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Network {

    [RequireComponent(typeof(TNObject))]
    public class MagicSelectUserInputNetwork : TNBehaviour,EventListener<SpellSelectInput> {

        private void Start() {
            EventManager.RegisterListener<SpellSelectInput>(this,gameObject);
        }

        public void HandleEvent(SpellSelectInput evt) {
            tno.Send(MethodID.SPELL_SELECT,Target.Others,evt.Set);
        }

        [RFC(MethodID.SPELL_SELECT)]
        private void RemoteSpellSelect(int num) {
            // Only the number crosses the network, and both flags are fixed for every remote
            // selection.
            EventManager.Trigger(new SpellSelectInput(num,false,true),gameObject,this);
        }
    }
}
