/*
 * Adds unlock keys, a detail sprite and label placement to the partial MapVenueData.
 */
using UnityEngine;
using Lanretor.AssetLocation;

public partial class MapVenueData {
	public string unlockKey;
	public string venueLockKey;
	public AssetLocation spriteDetail;
	public Vector3 labelPos;
	public float labelHeight;
}
