/*
 * Maps a 1-based level number to the front, back and water asset names of a basin, all stored in
 * one serialized array.
 */
using System;
using UnityEngine;
using Lanretor.AssetLocation;

[CreateAssetMenu(fileName = "BasinAssets", menuName = "ScriptableObjects/BasinAssets")]
public class BasinAssets : ScriptableObject {

    [SerializeField] private BasinAsset[] assets;

    /// <summary>
    /// Level is 1-based, so level 1 reads assets[0]. A level of 0 or below, or above the array
    /// length, throws IndexOutOfRangeException.
    /// </summary>
    public BasinAsset BasinAssetForLevel(int level)
    {
        return assets[level - 1];
    }
}


/// <summary>
/// Asset names for the three basin layers. It inherits the bundle location from BundleLocation.
/// </summary>
[Serializable]
public class BasinAsset : BundleLocation
{
    public string frontAsset;
    public string backAsset;
    public string waterAsset;
}
