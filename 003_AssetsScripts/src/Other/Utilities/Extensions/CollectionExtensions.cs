/*
 * Extension helpers for sequences and arrays: running an action per item, growing an array by one,
 * finding the item with the smallest float key, and a weighted random pick that uses Unity's
 * random generator.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Other.Utilities.Extensions
{
    public static class CollectionExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        /// <returns>A new array, one longer, ending with item</returns>
        public static T[] Append<T>(this T[] array, T item)
        {
            // Each call allocates and copies into a new array and leaves the input untouched, so
            // appending n items one at a time copies O(n²) elements.
            T[] result = new T[array.Length + 1];
            array.CopyTo(result, 0);
            result[array.Length] = item;
            return result;
        }

        /// <returns>The element with the smallest key, or default if there is none</returns>
        public static T MinBy<T>(this IEnumerable<T> source, Func<T, float> key)
        {
            T best = default(T);
            float bestKey = float.PositiveInfinity;
            // The flag lets the first item win even when its key is infinity or NaN; an empty
            // source returns default(T).
            bool any = false;

            foreach (T item in source)
            {
                float itemKey = key(item);
                // Strict less-than keeps the earliest item when keys tie.
                if (!any || itemKey < bestKey)
                {
                    best = item;
                    bestKey = itemKey;
                    any = true;
                }
            }

            return best;
        }

        /// <summary>
        /// Picks an element at random, each as likely as its weight
        /// </summary>
        public static T Random<T>(this IEnumerable<T> source, Func<T, int> weight)
        {
            List<T> items = new List<T>(source);
            int total = 0;
            foreach (T item in items)
            {
                // Negative weights count as zero. The weight function is called again in the
                // second loop and must give the same value both times.
                total += Math.Max(0, weight(item));
            }

            // Example: weights 2, 0, 3 give a total of 5. A pick of 0 or 1 returns the first item;
            // a pick of 2 to 4 passes the zero-weight item and returns the third.
            int pick = UnityEngine.Random.Range(0, total);
            foreach (T item in items)
            {
                pick -= Math.Max(0, weight(item));
                if (pick < 0)
                {
                    return item;
                }
            }

            // Reached only when the total weight is 0, because Range(0, 0) gives 0 and nothing
            // ever drops below zero; the last item is returned, or default for an empty source.
            return items.Count > 0 ? items[items.Count - 1] : default(T);
        }
    }
}
