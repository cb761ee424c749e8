/*
 * Asset data for Crescent: the prefab, the explosion settings, and the shot count used to size
 * both pools.
 */
using Assets.Scripts.Other.Spells.Factories;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Crescent
{
    public class CrescentData : ElementData
    {
        public GameObject prefab;
        public ExplosionFactoryData explosionData;
        public int poolSize;
    }
}
