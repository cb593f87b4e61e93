using UnityEngine;
using UnityEngine.UI;

namespace Lanretor.AssetLoader
{
	/// <summary>
	/// Puts each item's sprite on the Image of its target.
	/// </summary>
	public class ImageAssetPlacer : AssetPlacer
	{
		protected override void OnAssetPlacerPlace(AssetPlacerItem placerItem)
		{
			placerItem.target.GetComponent<Image>().sprite = AssetLoader.Instance.ObjectForKey<Sprite>(placerItem.assetName, typeof(Sprite));
		}

		protected override void OnAssetPlacerClear(AssetPlacerItem placerItem)
		{
			placerItem.target.GetComponent<Image>().sprite = null;
		}
	}
}
