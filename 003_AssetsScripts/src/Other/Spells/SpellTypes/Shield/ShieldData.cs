/*
 * Asset data for Shield: the shield prefab to pool.
 */
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Shield
{
    public class ShieldData : ElementData
    {
        public GameObject prefab;
    }
}
