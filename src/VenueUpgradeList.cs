/*
 * Asset holding upgrade groups and categories. OnEnable builds Hashtables keyed by each category's
 * key and each group's upgradeKey for fast lookups, while EditGroupForKey scans the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
[CreateAssetMenu(fileName = "VenueUpgradeList", menuName = "ScriptableObjects/VenueUpgradeList")]
public class VenueUpgradeList : JSONScriptableObject
{
    [SerializeField]
    private List<VenueUpgradeGroup> upgradeGroups;
    private Hashtable groupsTable;

    [SerializeField]
    private List<VenueUpgradeCategory> categories;

    private Hashtable categoriesTable;

    /// <summary>
    /// A linear scan of the list, so it also finds groups added by AddGroup after OnEnable, which
    /// GroupForKey's table does not contain.
    /// </summary>
    public VenueUpgradeGroup EditGroupForKey(string key)
    {
        foreach (VenueUpgradeGroup group in upgradeGroups)
        {
            if (group.upgradeKey == key)
                return group;
        }
        return null;
    }

    public void AddGroup(VenueUpgradeGroup group)
    {
        upgradeGroups.Add(group);
    }

    /// <summary>
    /// Hashtable.Add throws ArgumentException on a duplicate key, so keys must be unique in each
    /// list.
    /// </summary>
    void OnEnable()
    {
        categoriesTable = new Hashtable();
        foreach (VenueUpgradeCategory category in categories)
        {
            categoriesTable.Add(category.key, category);
        }

        groupsTable = new Hashtable();
        foreach (VenueUpgradeGroup group in upgradeGroups)
        {
            groupsTable.Add(group.upgradeKey, group);
        }
    }

    /// <summary>
    /// Returns null for an unknown key; GroupForKey does the same.
    /// </summary>
    public VenueUpgradeCategory CategoryForKey(string key)
    {
        if (categoriesTable.ContainsKey(key))
            return (VenueUpgradeCategory)categoriesTable[key];
        return null;
    }

    public VenueUpgradeGroup GroupForKey(string key)
    {
        if (groupsTable.ContainsKey(key))
            return (VenueUpgradeGroup)groupsTable[key];
        return null;
    }
}
