using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Other.Utilities.HorseTag
{
    /// <summary>
    /// Looks up objects by HorseTagEnum; each value is the name of a tag in Unity's tag list
    /// </summary>
    public static class HorseTagManager
    {
        public static bool ObjectHasTag(GameObject gameObject, HorseTagEnum tag)
        {
            return gameObject.tag == tag.ToString();
        }

        public static bool ObjectHasAnyTag(GameObject gameObject, HorseTagEnum[] tags)
        {
            return tags.Any(tag => ObjectHasTag(gameObject, tag));
        }

        /// <returns>Every active object with the tag</returns>
        public static GameObject[] Find(HorseTagEnum tag)
        {
            return GameObject.FindGameObjectsWithTag(tag.ToString());
        }
    }
}
