/*
 * Asset data for Flamethrower: prefab variants chosen by closest color.
 */
using UnityEngine;

namespace Assets.Scripts.Other.Spells.SpellTypes.Flamethrower
{
    public class FlamethrowerData : ElementData
    {
        public GameObject[] prefabs;
    }
}
