/*
 * Asset holding the candidate explosion prefabs and the pool update interval that ExplosionFactory
 * uses.
 */
using Assets.Scripts.Behaviours.Spells;
using UnityEngine;

namespace Assets.Scripts.Other.Spells.Factories
{
    public class ExplosionFactoryData : ScriptableObject
    {
        public GameObject[] prefabs;
        public float poolUpdateInterval;
    }
}
