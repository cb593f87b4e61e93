/*
 * Extends BundleLocation with one serializable string field, sackSprite, stored alongside the
 * inherited location data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Lanretor.AssetLocation;

[Serializable]
public class GarnishSack : BundleLocation {
	public string sackSprite;
}
