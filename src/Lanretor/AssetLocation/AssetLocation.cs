using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanretor.AssetLocation
{
	[Serializable]
	public class BundleLocation
	{
		public string assetBundleName;
	}

	[Serializable]
	public class AssetLocation : BundleLocation
	{
		public string assetName;

		public AssetLocation()
		{
		}

		public AssetLocation(string bundle, string asset)
		{
			assetBundleName = bundle;
			assetName = asset;
		}
	}

	/// <summary>
	/// Several assets of one bundle, each named under a key; keys and assetNames pair by index.
	/// </summary>
	[Serializable]
	public class MultipleAssetLocation : BundleLocation
	{
		public List<string> keys;
		public List<string> assetNames;

		public string AssetNameForKey(string key)
		{
			int index = keys.IndexOf(key);
			return index < 0 ? null : assetNames[index];
		}
	}

	/// <summary>
	/// One asset per upgrade level; a level past the list keeps the last asset.
	/// </summary>
	[Serializable]
	public class UpgradeAsset
	{
		public List<AssetLocation> levels;

		public AssetLocation GetAssetLocationForLevel(int level)
		{
			return levels[Mathf.Clamp(level, 0, levels.Count - 1)];
		}
	}
}
