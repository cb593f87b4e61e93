using UnityEngine;

namespace Lanretor.AssetLoader
{
	/// <summary>
	/// Puts each item's sprite on the SpriteRenderer of its target.
	/// </summary>
	public class SpriteAssetPlacer : AssetPlacer
	{
		protected override void OnAssetPlacerPlace(AssetPlacerItem placerItem)
		{
			placerItem.target.GetComponent<SpriteRenderer>().sprite = AssetLoader.Instance.ObjectForKey<Sprite>(placerItem.assetName, typeof(Sprite));
		}

		protected override void OnAssetPlacerClear(AssetPlacerItem placerItem)
		{
			placerItem.target.GetComponent<SpriteRenderer>().sprite = null;
		}
	}
}
