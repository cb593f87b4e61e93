/*
 * Extension helpers that fetch a component from a GameObject or its children. When none is found,
 * they log an error with the object as context and still return the null result. A list accessor
 * grows the list on demand.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace Lanretor.Util
{
    public static class Getters
    {
        public static T GetSafeComponent<T>([NotNull] this GameObject obj) where T : MonoBehaviour
        {
            T result = obj.GetComponent<T>();

            if (result == null)
            {
                Debug.LogError("Expected to find component of type " + typeof(T) + " but found none", obj);
            }

            return result;
        }

        public static T GetSafeComponentInChildren<T>([NotNull] this GameObject obj) where T : MonoBehaviour
        {
            T result = obj.GetComponentInChildren<T>();

            if (result == null)
            {
                Debug.LogError("Expected to find child component of type " + typeof(T) + " but found none", obj);
            }

            return result;
        }

        public static T GetElement<T>(List<T> collection, int index, int reuseLimit = 0) where T : new()
        {
            // With a reuseLimit of 3, index 7 maps to slot 1, so callers cycle over at most three
            // elements; zero turns wrapping off.
            var actualIndex = reuseLimit == 0 ? index : index % reuseLimit;

            // Pads the list with new instances until the slot exists, so the read below stays in
            // range.
            while ((actualIndex + 1) > collection.Count)
            {
                collection.Add(new T());
            }

            return collection[actualIndex];
        }
    }
}
