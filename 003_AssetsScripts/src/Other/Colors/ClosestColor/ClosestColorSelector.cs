/*
 * Picks a prefab by colour similarity. The constructor pairs each ClosestColor value with the
 * prefab of the same name and with a reference colour read from Config. A query colour is compared
 * in Lab space with every reference colour, and the prefab of the nearest one is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Assets.Scripts.Other.Application;
using UnityEngine;

namespace Assets.Scripts.Other.Colors.ClosestColor
{
    /// <summary>
    /// Allows quick a selection using XYZ -> Lab (ish) colour comparison
    /// </summary>
    public class ClosestColorSelector
    {
        private const string CONFIG_COLOR_PREFIX = "closest_colors/";
        private Dictionary<ClosestColor, Color> closestColors;
        private Dictionary<ClosestColor, GameObject> prefabs;

        public ClosestColorSelector(GameObject[] prefabObjects)
        {
            closestColors = new Dictionary<ClosestColor, Color>();
            prefabs = new Dictionary<ClosestColor, GameObject>();

            foreach(ClosestColor category in Enum.GetValues(typeof (ClosestColor)))
            {
                // Prefabs are matched by exact GameObject name, and with duplicate names the first
                // one wins. A category with no prefab is skipped and gets neither a prefab nor a
                // colour.
                GameObject prefab = prefabObjects.FirstOrDefault(g => g.name == category.ToString());

                if(prefab != null)
                {
                    prefabs.Add(category, prefab);
                }
                else
                {
                    continue;
                }

                string categoryString = category.ToString();

                // The value is read from "config/closest_colors/<name>"; a category that has a
                // prefab but no configured colour stops construction with an exception.
                string xmlValue = Config.GetString(CONFIG_COLOR_PREFIX + categoryString);

                if(xmlValue == null)
                {
                    throw new NullReferenceException("There was no numerical colour values for " + categoryString);
                }

                Color color = ColorTools.ParseUnityColor(xmlValue);
                closestColors.Add(category, color);
            }
        }

        /// <summary>
        /// Returns the closest prefab for the predefined colour
        /// </summary>
        /// <param name="desiredColor"></param>
        /// <returns></returns>
        public GameObject GetPrefabForColor(ClosestColor desiredColor)
        {
            // A category with no prefab throws KeyNotFoundException here. The category's own
            // colour has distance zero, so its prefab comes back unless another category with an
            // identical colour is enumerated first.
            Color match = closestColors[desiredColor];
            return GetPrefabForColor(match);
        }
            
        /// <summary>
        /// Returns the closest prefab for the given colour
        /// </summary>
        /// <param name="desiredColor"></param>
        /// <returns></returns>
        public GameObject GetPrefabForColor(Color desiredColor)
        {
            float minDeviation = Mathf.Infinity;
            ClosestColor? bestMatch = null;

            foreach(KeyValuePair<ClosestColor, Color> pair in closestColors)
            {
                ClosestColor type = pair.Key;
                Color categoryColor = pair.Value;

                float deviation = Compare(desiredColor, categoryColor);

                if(deviation < minDeviation)
                {
                    minDeviation = deviation;
                    bestMatch = type;
                }
            }

            // With no loaded categories, or no finite deviation, nothing beats the infinite start
            // value and this throws.
            if(bestMatch == null)
            {
                throw new NullReferenceException("No closest colour found for " + desiredColor);
            }

            return prefabs[bestMatch.Value];
        }

        private float Compare(Color a, Color b)
        {
            ColorLab100 a1 = ColorTools.UnityToColorRGB255(a).ToXYZ100().ToLab100();
            ColorLab100 b1 = ColorTools.UnityToColorRGB255(b).ToXYZ100().ToLab100();

            // Deviation is the sum of absolute Lab differences: for example, (50, 10, -20) against
            // (55, 0, -20) gives 5 + 10 + 0 = 15.
            float v1 = Mathf.Abs(a1.L - b1.L);
            float v2 = Mathf.Abs(a1.A - b1.A);
            float v3 = Mathf.Abs(a1.B - b1.B);

            return v1 + v2 + v3;
        }
    }
}
