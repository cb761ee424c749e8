/*
 * Holds one hit's data and converts it to bytes and back. Serialize and DeSerialize must handle
 * the fields in the same order, and EntityFilter writes and reads its own part of the same stream.
 */
using System.IO;
using System.Linq;
using Assets.Scripts.Behaviours.Entities;
using Assets.Scripts.Serializable.TeamDamage;
using UnityEngine;

namespace Assets.Scripts.Other.Entities {
    /// <summary>
    /// Describes one hit: who caused it, who it may damage, how much, where, which way and of what type
    /// </summary>
    public class StrikeInfo {

        public StrikeInfo(GameObject cause, EntityFilter filter, int damage, Vector3 point, Vector3 direction, DamageType damageType) {
            Cause = cause;
            Filter = filter;
            Damage = damage;
            Point = point;
            Direction = direction;
            // Null falls back to the default type; DeSerialize relies on this to restore the
            // default from an empty name.
            DamageType = damageType ?? DamageType.GetDefaultType();
        }

        public GameObject Cause { get; private set; }
        public EntityFilter Filter { get; private set; }
        public int Damage { get; private set; }
        public Vector3 Point { get; private set; }
        public Vector3 Direction { get; private set; }
        public DamageType DamageType { get; private set; }

        /// <summary>
        /// Cause and entities are sent as TNObject uids, the damage type by name
        /// </summary>
        public static byte[] Serialize(StrikeInfo info) {
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream)) {
                var tno = info.Cause != null ? info.Cause.GetComponent<TNObject>() : null;
                // A flag comes first, so a cause without a TNObject, or no cause at all, writes no
                // uid; DeSerialize reads the uid back as a UInt32.
                writer.Write(tno != null);
                if (tno != null) {
                    writer.Write(tno.uid);
                }
                info.Filter.Serialize(writer);
                writer.Write(info.Damage);
                WriteVector(writer, info.Point);
                WriteVector(writer, info.Direction);
                // The default type is written as an empty string; BinaryWriter prefixes strings
                // with their length, so it still takes a byte.
                writer.Write(info.DamageType == DamageType.GetDefaultType() ? string.Empty : info.DamageType.name);
                // Flushing before ToArray puts any buffered bytes into the stream.
                writer.Flush();
                return stream.ToArray();
            }
        }

        public static StrikeInfo DeSerialize(byte[] data) {
            using (var reader = new BinaryReader(new MemoryStream(data))) {
                GameObject cause = null;
                if (reader.ReadBoolean()) {
                    var uid = reader.ReadUInt32();
                    // The cause is looked up among loaded TNObjects by uid; if none matches, the
                    // cause stays null instead of failing.
                    var tno = Object.FindObjectsOfType<TNObject>().FirstOrDefault(o => o.uid == uid);
                    if (tno != null) {
                        cause = tno.gameObject;
                    }
                }
                var filter = EntityFilter.DeSerialize(reader);
                var damage = reader.ReadInt32();
                var point = ReadVector(reader);
                var direction = ReadVector(reader);
                var typeName = reader.ReadString();
                DamageType type = null;
                if (typeName.Length > 0) {
                    // Names are matched against all loaded DamageType assets. The first match
                    // wins, and no match leaves null, so the constructor uses the default.
                    type = Resources.FindObjectsOfTypeAll<DamageType>().FirstOrDefault(t => t.name == typeName);
                }
                return new StrikeInfo(cause, filter, damage, point, direction, type);
            }
        }

        private static void WriteVector(BinaryWriter writer, Vector3 v) {
            writer.Write(v.x);
            writer.Write(v.y);
            writer.Write(v.z);
        }

        private static Vector3 ReadVector(BinaryReader reader) {
            return new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }
    }
}
