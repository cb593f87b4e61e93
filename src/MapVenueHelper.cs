/*
 * Copies scene layout into map asset data: SaveVenue writes this object's sprite location and the
 * world position of its "label" child into the entry for value, and AddMapSpriteInstance records
 * the positions of two named children.
 */
using UnityEngine;
using Lanretor.AssetLocation;

public class MapVenueHelper : MonoBehaviour
{
	public MapAssetList mapAssets;

	public int value;

	public void SaveVenue()
	{
		Transform labelPos = this.transform.Find("label");

		MapVenueData data = mapAssets.DataForKey(value);
		AssetLocation address = new AssetLocation(gameObject.name, GetComponent<SpriteRenderer>().sprite.name);
		Vector3 position = labelPos.position;

		data.spriteDetail = address;
		data.labelPos = position;
	}

	public MapSpriteInstance AddMapSpriteInstance(string trans, string target)
	{
		Transform spot = transform.Find(trans);

		if (spot != null)
		{
			MapSpriteInstance instance = new MapSpriteInstance();
			instance.position = spot.position;
			instance.key = spot.name;

			Transform target2 = transform.Find(target);
			instance.offPosition = target2.position;

			return instance;
		}
		// Returns null when the first child name is not found; the second name is looked up only
		// after that.
		return null;
	}
}
