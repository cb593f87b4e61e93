/*
 * Serves counter art per 1-based level from a serialized array, plus a single display-jar asset
 * that does not depend on level.
 */
using System;
using UnityEngine;
using Lanretor.AssetLocation;

[CreateAssetMenu(fileName = "CounterAssets", menuName = "ScriptableObjects/CounterAssets")]
public class CounterAssets : ScriptableObject {

    [SerializeField] private CounterAsset[] assets;
    [SerializeField] private DisplayJars displayJars;

    /// <summary>
    /// Level 1 maps to assets[0]; a level outside 1 to assets.Length throws
    /// IndexOutOfRangeException.
    /// </summary>
    public CounterAsset CounterAssetForLevel(int level)
    {
        return assets[level - 1];
    }

    public DisplayJars AssetsForJars()
    {
        return displayJars;
    }
}

/// <summary>
/// Asset names for the counter top and its four corner pieces, inside the inherited bundle
/// location.
/// </summary>
[Serializable]
public class CounterAsset : BundleLocation
{
    public string counterTop;
    public string leftTop;
    public string leftBot;
    public string rightTop;
    public string rightBot;
}

/// <summary>
/// Single asset name for the display jars, inside the inherited bundle location.
/// </summary>
[Serializable]
public class DisplayJars : BundleLocation
{
    public string displayJars;
}
