/*
 * Relays damage from the host to the other peers. When the host's entity raises Damaged, the
 * strike is serialized and sent to the others through the ENTITY_DAMAGE remote call. RemoteDamaged
 * deserializes it and applies it with Entity.Damage, so the filters and invincibility run again on
 * each receiver.
 */
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Entities;
using Assets.Scripts.Other.Entities.Events;
using Assets.Scripts.Other.Network;
using TNet;
using UnityEngine;

namespace Assets.Scripts.Behaviours.Entities.Network {
    /// <summary>
    /// The object with authority syncs its health to all others
    /// </summary>
    [RequireComponent (typeof(Entity))]
    public class AuthoritativeEntitySyncNetwork : TNBehaviour, EventListener<Damaged> {

        private Entity entity;

        private void Start() {
            entity = GetComponent<Entity>();
            EventManager.RegisterListener(this, GetComponent<Entity>());
        }

        [RFC(MethodID.ENTITY_DAMAGE)]
        private void RemoteDamaged(byte[] serialized) {
            var info = StrikeInfo.DeSerialize(serialized);
            entity.Damage(info);
        }

        public void HandleEvent(Damaged evt) {

            // Only a connected host sends, so receivers applying relayed damage do not send it
            // back.
            if (!(TNManager.isHosting && TNManager.isConnected)) {
                return;
            }

            var info = evt.StrikeInfo;
            var bytes = StrikeInfo.Serialize(info);
            tno.Send(MethodID.ENTITY_DAMAGE, Target.Others, bytes);
        }
    }
}
