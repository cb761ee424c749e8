/*
 * Asset data for Blink: the shot prefab and the explosion settings.
 */
using Assets.Scripts.Other.Spells.Factories;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Blink
{
    public class BlinkData : ElementData
    {
        public GameObject prefab;
        public ExplosionFactoryData explosionData;
    }
}
