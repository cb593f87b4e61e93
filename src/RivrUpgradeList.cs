/*
 * Stores base economy values and a list of upgrades, each with its own per-level entries, as a
 * Unity asset created from the editor's Create menu; the getter returns the stored upgrade array
 * unchanged.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lanretor.Util;

[CreateAssetMenu (fileName = "Rivr Upgrade List", menuName = "Lanretor/UI/Rivr Upgrade List")]
public class RivrUpgradeList : JSONScriptableObject
{
    public double baseCoinLimit;
    public double baseCoinRatePerFollower;
    public double baseCollectionIntervalMinutes;
    public double baseMaxFollowers;
    public RivrUpgradeData[] rivrUpgradeList;

    public RivrUpgradeData[] GetRivrUpgradeList ()
    {
        return this.rivrUpgradeList;
    }
}

/// <summary>
/// Serializable lets Unity show and save these nested objects inside the asset's inspector.
/// </summary>
[Serializable]
public class RivrUpgradeData
{
    public string title;
    public string upgradeKey;
    public string description;
    public Sprite icon;
    public int maxLevel;
    /// <summary>
    /// Per-level entries holding each level's title, description, value and price.
    /// </summary>
    public RivrUpgradeLevelData[] levelData;
}

[Serializable]
public class RivrUpgradeLevelData
{
    public string title;
    public string description;
    public float upgradeValue;
    public int price;
}
