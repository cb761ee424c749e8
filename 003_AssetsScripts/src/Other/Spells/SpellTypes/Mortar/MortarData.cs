/*
 * Asset data for Mortar: the shell prefab, explosion settings, charge speed factor and the bounce
 * spawning flag.
 */
using Assets.Scripts.Other.Spells.Factories;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Mortar
{
    public class MortarData : ElementData
    {
        public GameObject prefab;
        public ExplosionFactoryData explosionData;
        /// <summary>
        /// Scales hold time into launch speed.
        /// </summary>
        public float velocityMultiplier;

        [Tooltip("If true, child spells will be spawned on every bounce instead of just at the end.")]
        public bool spawnOnBounces = true; 
    }
}
