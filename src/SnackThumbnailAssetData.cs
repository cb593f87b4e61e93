/*
 * Bundle location naming a snack's thumbnail sprite and its add-on sprites.
 */
using Lanretor.AssetLocation;
using UnityEngine;

[System.Serializable]
public class SnackThumbnailAssetData : BundleLocation
{
	public string snackSprite;
	public System.Collections.Generic.List<string> addOnSprites;
	
	public SnackThumbnailAssetData()
	{
	}
	
	public string AddOnKeyForIndex(int index)
	{
		return addOnSprites[index];
	}
}
