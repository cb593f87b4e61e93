/*
 * Editor-made lists of shop thumbnail assets and data, searched by key.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanretor;
using System;

[Serializable]
public class ShopThumbnailAsset {
	public string assetKey;

}

[Serializable]
public class ShopThumbnailData {
	public string dataKey;
}

[CreateAssetMenuAttribute(fileName = "ShopThumbnailList", menuName = "ScriptableObjects/ShopThumbnailList")]
public class ShopThumbnailList : JSONScriptableObject {

	public List<ShopThumbnailAsset> assets;
	public List<ShopThumbnailData> thumbs;

	/// <summary>
	/// Linear scan that returns the first entry whose key matches, or null when none does;
	/// AssetForKey works the same way.
	/// </summary>
	public ShopThumbnailData DataForKey(string key) {
		foreach (ShopThumbnailData thumb in thumbs) {
			if(thumb.dataKey == key) {
				return thumb;
			}
		}
		return null;
	}

	public ShopThumbnailAsset AssetForKey(string key) {
		foreach (ShopThumbnailAsset asset in assets) {
			if(asset.assetKey == key) {
				return asset;
			}
		}
		return null;
	}

}
