/*
 * Serializable data: a category key with groups of name lists, picked by a one-based index.
 */
using System.Collections.Generic;
using UnityEngine;

    [System.Serializable, ExecuteInEditMode]
    public class VenueUpgradeCategory
    {
        public string key;

        [SerializeField]
        private List<VenueGroupCollection> groups;

        /// <summary>
        /// Clamped: with three groups, 0 or 1 gives groups[0], and 3 or more gives groups[2].
        /// </summary>
        public VenueGroupCollection CollectionForIndex(int index)
        {
            return groups[Mathf.Clamp(index - 1, 0, groups.Count - 1)];
        }
    }

    [System.Serializable, ExecuteInEditMode]
    public class VenueGroupCollection
    {
        public List<string> groupNames;
    }
