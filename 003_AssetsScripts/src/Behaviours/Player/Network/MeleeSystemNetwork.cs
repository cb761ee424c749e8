/*
 * Serializes each local MeleeAttack event into a byte array and sends it to the other players.
 * Receivers rebuild the attack with MeleeAttack.DeSerialize and call MeleeSystem.Attack directly
 * rather than raising an event.
 */
using System.IO;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.CharacterUtils.Melee;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Network;
using Assets.Scripts.Other.Player.InputEvents;
using TNet;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Player.Network {

    [RequireComponent(typeof(MeleeSystem))]
    [RequireComponent(typeof(TNObject))]
    public class MeleeSystemNetwork : TNBehaviour,EventListener<MeleeAttack> {

        private MeleeSystem meleeSystem;

        void Start() {
            meleeSystem = GetComponent<MeleeSystem>();
            EventManager.RegisterListener<MeleeAttack>(this,gameObject);
        }

        public void HandleEvent(MeleeAttack evt) {
            // The byte layout is whatever MeleeAttack.Serialize writes, and DeSerialize must read
            // it in the same order.
            var stream = new MemoryStream();
            var bin = new BinaryWriter(stream);
            evt.Serialize(bin);
            tno.Send(MethodID.MELEE_ATTACK,Target.Others,stream.ToArray());
        }

        [RFC(MethodID.MELEE_ATTACK)]
        void RemoteAttack(byte[] bytes) {
            var stream = new MemoryStream(bytes);
            var bin = new BinaryReader(stream);
            var eve = MeleeAttack.DeSerialize(bin);
            // Applied straight to the MeleeSystem, so no MeleeAttack event is triggered on the
            // receiving side.
            meleeSystem.Attack(eve);
        }
    }
}
