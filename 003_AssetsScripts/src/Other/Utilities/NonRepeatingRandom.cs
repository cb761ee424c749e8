using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Other.Utilities
{
    /// <summary>
    /// Picks items at random, never one of the last few picked
    /// </summary>
    public class NonRepeatingRandom<T>
    {
        private readonly T[] items;
        private readonly int minBetweenRepeats;
        /// <summary>
        /// Indices of the latest picks, oldest first
        /// </summary>
        private readonly Queue<int> recent = new Queue<int>();

        /// <param name="minBetweenRepeats">How many other picks must come before an item is picked again</param>
        public NonRepeatingRandom(int minBetweenRepeats, T[] items)
        {
            this.items = items;
            this.minBetweenRepeats = Mathf.Clamp(minBetweenRepeats, 0, Mathf.Max(0, items.Length - 1));
        }

        public T GetRandom()
        {
            if (items.Length == 0)
            {
                return default(T);
            }

            List<int> allowed = new List<int>();
            for (int i = 0; i < items.Length; i++)
            {
                if (!recent.Contains(i))
                {
                    allowed.Add(i);
                }
            }

            int pick = allowed[Random.Range(0, allowed.Count)];
            recent.Enqueue(pick);
            if (recent.Count > minBetweenRepeats)
            {
                recent.Dequeue();
            }
            return items[pick];
        }
    }
}
