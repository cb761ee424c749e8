/*
 * Describes one melee attack, given by an attack index and whether it was made while jumping, and
 * can write itself to a binary stream and be rebuilt from one.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using Assets.Scripts.Other.Application.Event;
using System.IO;

namespace Assets.Scripts.Other.Player.InputEvents
{
    public class MeleeAttack : GameEvent
    {
        public MeleeAttack(int attackIndex, bool isJump)
        {
            AttackIndex = attackIndex;
            IsJumpAttack = isJump;
        }

        public int AttackIndex { get; private set; }

        public bool IsJumpAttack { get; private set; }

        public override string ToString()
        {
            return "Index: " + AttackIndex + " is jump: " + IsJumpAttack;
        }

        /// <summary>
        /// Writes a 4-byte Int32 and then a 1-byte Boolean, five bytes in all; DeSerialize must
        /// read them back in the same order.
        /// </summary>
        public void Serialize(BinaryWriter writer)
        {
            writer.Write(AttackIndex);
            writer.Write(IsJumpAttack);
        }

        /// <summary>
        /// Reads exactly the five bytes Serialize writes, so the reader must be positioned at the
        /// start of such a record.
        /// </summary>
        public static MeleeAttack DeSerialize(BinaryReader reader)
        {
            int attackIndex = reader.ReadInt32();
            bool isJump = reader.ReadBoolean();

            return new MeleeAttack(attackIndex, isJump);
        }
    }
}
