/*
 * A serializable record linking a venue value to its card and box asset locations.
 */
using UnityEngine;
using Lanretor.AssetLocation;

[System.Serializable]
public partial class MapVenueData
{
	public int venueValue;
	public AssetLocation card;
	public AssetLocation box;
}
