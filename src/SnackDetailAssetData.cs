/*
 * Bundle location plus sprite names for a snack's thumbnail, its uncooked, cooked and icon states,
 * and its add-ons.
 */
using Lanretor.AssetLocation;

[System.Serializable]
public class SnackDetailAssetData : BundleLocation
{
	public string thumbnail;
	public string uncookedSprite;
	public string cookedSprite;
	public string iconSprite;
	public System.Collections.Generic.List<string> addOnSprites;
	
	public SnackDetailAssetData()
	{
	}
	
	/// <summary>
	/// Indexes addOnSprites directly, so an index outside the list throws.
	/// </summary>
	public string AddOnKeyForIndex(int index)
	{
		return addOnSprites[index];
	}
}
