/*
 * Shares a player's spell lists with the other players. A LoadSpells event sends the given lists.
 * When someone joins, the owning copy sends the names from the save. Lists are packed into a small
 * binary format and LZF-compressed. Receivers decompress and decode the bytes, then have
 * MagicControl create spells from the matching definitions.
 */
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Behaviours.Application.Event;
using Assets.Scripts.Behaviours.Player.Mechanics;
using Assets.Scripts.Behaviours.Spells;
using Assets.Scripts.Other.Application.Event;
using Assets.Scripts.Other.Application.Logging;
using Assets.Scripts.Other.Network;
using Assets.Scripts.Other.Network.Events;
using Assets.Scripts.Other.Player.InputEvents;
using Assets.Scripts.Other.Player;
using Assets.Scripts.Other.Utilities;
using TNet;
using UnityEngine;
using Logger = Assets.Scripts.Other.Application.Logging.Logger;

namespace Assets.Scripts.Behaviours.Player.Network {

    [RequireComponent(typeof(MagicControl))]
    [RequireComponent(typeof(TNObject))]
    public class SpellLoaderNetwork : TNBehaviour,EventListener<LoadSpells>,EventListener<NetworkPlayerJoin> {

        private MagicControl magicControl;

        private bool started;

        void Start() {
            // Start can run twice, once from Unity and once from RemoteLoadSpells, so this guard
            // prevents duplicate listener registration.
            if(started){
                return;
            }
            started = true;
            magicControl = GetComponent<MagicControl>();
            EventManager.RegisterListener<LoadSpells>(this,gameObject);
            EventManager.RegisterListener<NetworkPlayerJoin>(this);
        }

        public void HandleEvent(LoadSpells evt) {
            tno.Send(MethodID.LOAD_SPELLS,Target.Others,SerializeList(evt.SpellsStrings));
        }

        public void HandleEvent(NetworkPlayerJoin evt) {
            // Only the owner's copy answers a join, so remote copies of this player don't resend
            // its spells.
            if(!tno.isMine){
                return;
            }
            var data = SerializeList(PlayerSave.GetSpellNames());
            tno.Send(MethodID.LOAD_SPELLS,Target.Others,data);
        }

        [RFC(MethodID.LOAD_SPELLS)]
        void RemoteLoadSpells(byte[] bytes) {
            if(!started){
                // A load message can arrive before Unity has called Start, so the setup is run
                // here to make magicControl available.
                Start();
            }
            // This reverses SerializeList: decompress first, then decode.
            var data = LZFCompress.Decompress(bytes);
            var list = DeserializeList(data);
            magicControl.CreateSpells(SpellDefinitions.LoadSelectDefinitions(list),this);
        }

        private byte[] SerializeList(List<List<string>> list) {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            // -1 marks a null outer list, which lets the reader tell null apart from an empty
            // list.
            writer.Write(list == null ? -1 : list.Count);
            if(list != null){
                foreach(var inner in list){
                    // Inner lists use the same -1 convention, so null entries survive the round
                    // trip.
                    writer.Write(inner == null ? -1 : inner.Count);
                    if(inner == null){
                        continue;
                    }
                    foreach(var name in inner){
                        // A has-value flag precedes every string. For example, [["a", null]] is
                        // written as 1, 2, true, "a", false, "".
                        writer.Write(name != null);
                        writer.Write(name ?? string.Empty);
                    }
                }
            }
            writer.Flush();
            var bytes = stream.ToArray();
            var compressBytes = LZFCompress.Compress(bytes);
            return compressBytes;
        }

        private List<List<string>> DeserializeList(byte[] bytes) {
            var stream = new MemoryStream(bytes);
            var reader = new BinaryReader(stream);
            List<List<string>> ret = null;
            try{
                var count = reader.ReadInt32();
                // A negative count leaves ret null, so a null list arrives as null and is also
                // logged as an error.
                if(count >= 0){
                    ret = new List<List<string>>();
                    for(var i = 0; i < count; i++){
                        var innerCount = reader.ReadInt32();
                        List<string> inner = null;
                        if(innerCount >= 0){
                            inner = new List<string>();
                            for(var j = 0; j < innerCount; j++){
                                var hasValue = reader.ReadBoolean();
                                var name = reader.ReadString();
                                inner.Add(hasValue ? name : null);
                            }
                        }
                        ret.Add(inner);
                    }
                }
            } catch(EndOfStreamException){
                ret = null;
            }
            if(ret == null){
                Logger.Error("Unable to deserialize List<List<string>> bytes for SpellLoad packet");
            }
            return ret;
        }
    }
}
