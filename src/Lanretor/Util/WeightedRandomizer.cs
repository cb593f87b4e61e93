/*
 * Picks items at random with probability proportional to their integer weights. It keeps a running
 * total beside a dictionary of per-item weights. Options build up through AddOption or AddItem,
 * and GetOne draws from Unity's global random generator.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Lanretor.Util
{
    public class WeightedRandomizer<T>
    {
        private int totalWeight;
        public Dictionary<T, int> dictionary;

        public WeightedRandomizer()
        {
            dictionary = new Dictionary<T, int>();
            ClearOptions();
        }

        public void ClearOptions()
        {
            totalWeight = 0;
            dictionary.Clear();
        }

        public void AddOption(T t, int weight)
        {
            if (dictionary.ContainsKey(t))
            {
                // Adding a key that is already present sums the weights instead of replacing them.
                dictionary[t] += weight;
            }
            else
            {
                dictionary.Add(t, weight);
            }

            totalWeight += weight;
        }

        public T GetOne()
        {
            if (dictionary.Count == 0)
            {
                return default(T);
            }

            // Draws a value from 0 to totalWeight minus one. If A (weight 2) is visited before B
            // (weight 3), a draw of 3 goes to 1 after A, then to -2 after B, so B is picked.
            var random = UnityEngine.Random.Range(0, totalWeight);
            foreach (var pair in dictionary)
            {
                random -= pair.Value;
                if (random < 0)
                {
                    return pair.Key;
                }
            }

            // Reached when no running value drops below zero, for example when every weight is
            // zero.
            return default(T);
        }

        public void AddItem(WeightedItem<T> item)
        {
            AddOption(item.item, item.weight);
        }
    }

    [System.Serializable]
    public class WeightedItem<T>
    {
        public T item;
        public int weight;
    }
}
