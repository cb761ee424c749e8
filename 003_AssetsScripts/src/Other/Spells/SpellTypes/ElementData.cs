/*
 * Base asset type for all spell data, carrying the damage type.
 */
using Assets.Scripts.Behaviours.Entities;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes
{
    public class ElementData : ScriptableObject
    {
        public DamageType damageType;
    }
}
