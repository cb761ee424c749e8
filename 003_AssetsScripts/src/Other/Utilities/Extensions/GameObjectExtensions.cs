using Assets.Scripts.Other.Utilities.HorseTag;
using UnityEngine;

namespace Assets.Scripts.Other.Utilities.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Instantiates the prefab and returns the instance, active
        /// </summary>
        public static GameObject CreateInstance(this GameObject prefab)
        {
            return Object.Instantiate(prefab) as GameObject;
        }

        /// <summary>
        /// Instantiates the prefab and returns the first T found on the instance or its children.
        /// </summary>
        /// <param name="inactive">Also search children that are inactive</param>
        public static T CreateInstance<T>(this GameObject prefab, bool inactive = false) where T : Component
        {
            GameObject instance = prefab.CreateInstance();
            T[] found = instance.GetComponentsInChildren<T>(inactive);
            return found.Length > 0 ? found[0] : null;
        }

        public static bool HasHorseTag(this GameObject gameObject, HorseTagEnum tag)
        {
            return HorseTagManager.ObjectHasTag(gameObject, tag);
        }
    }
}
