/*
 * Event recording one spell-cast input: the kind of magic input and the direction it was aimed in,
 * both fixed at construction.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using Assets.Scripts.Other.Application.Event;
using UnityEngine;

namespace Assets.Scripts.Other.Player.InputEvents
{
    public class SpellCastInput : GameEvent
    {
        public SpellCastInput(MagicInputType type, Vector3 aimDirection)
        {
            Type = type;
            AimDirection = aimDirection;
        }

        public MagicInputType Type { get; private set; }

        public Vector3 AimDirection { get; private set; }
    }
}
