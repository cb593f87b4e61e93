/*
 * Shows the two table sprites for the player's TABLE_LEVEL through the frame loader. AssetsToLoad
 * caches both asset locations and reports their bundles. Load then looks up each sprite by asset
 * name and assigns it.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanretor.AssetLoader;
using Lanretor.AssetLocation;

public class TableManager : MonoBehaviour, IFrameLoad
{
	[SerializeField] SpriteRenderer mixingTable;
	[SerializeField] SpriteRenderer smallTable;
	[SerializeField] TableAssets tableAssets;

	AssetLocation mixingTableLocation;
	AssetLocation smallTableLocation;

	void LoadMixingTableAsset()
	{
		Sprite s = AssetLoader.Instance.ObjectForKey<Sprite>(mixingTableLocation.assetName, typeof(Sprite));
		mixingTable.sprite = s;
	}

	void LoadSmallTableAsset()
	{
		Sprite s = AssetLoader.Instance.ObjectForKey<Sprite>(smallTableLocation.assetName, typeof(Sprite));
		smallTable.sprite = s;
	}

	void Awake()
	{
		// The mixing table draws above the small table (140 over 100).
		mixingTable.sortingOrder = 140;
		smallTable.sortingOrder = 100;
	}

	public void Load()
	{		
		// Load works out the locations again itself rather than relying on the ones cached by
		// AssetsToLoad.
		int tableLevel = PlayerSaveData.Instance.LevelForKey("TABLE_LEVEL");

		mixingTableLocation = tableAssets.MixingTableAssetForLevel(tableLevel);
		smallTableLocation = tableAssets.SmallTableAssetForLevel(tableLevel);

		LoadMixingTableAsset();
		LoadSmallTableAsset();
	}

	public List<string> AssetsToLoad()
	{
		int tableLevel = PlayerSaveData.Instance.LevelForKey("TABLE_LEVEL");

		mixingTableLocation = tableAssets.MixingTableAssetForLevel(tableLevel);
		smallTableLocation = tableAssets.SmallTableAssetForLevel(tableLevel);

		return new List<string>(){mixingTableLocation.assetBundleName, smallTableLocation.assetBundleName};
	}
}
