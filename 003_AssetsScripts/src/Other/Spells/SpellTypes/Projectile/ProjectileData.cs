/*
 * Asset data for Projectile: the shot prefab, the explosion settings, and the chance that each
 * shot spawns children.
 */
using Assets.Scripts.Other.Spells.Factories;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Projectile
{
    public class ProjectileData : ElementData
    {
        public GameObject shotPrefab;
        public ExplosionFactoryData explosionData;

        public float childSpawnChance = 1f;
    }
}
