/*
 * Serializable bundle location that also carries a symbol string.
 */
using UnityEngine;
using Lanretor.AssetLocation;

[System.Serializable]
public class TableSymbolAsset : BundleLocation {
	public string symbol;
}
