/*
 * Serializable bundle location that also carries a symbol string.
 */
using UnityEngine;
using Lanretor.AssetLocation;

[System.Serializable]
public class CupSymbolAsset : BundleLocation {
	public string symbol;
}
