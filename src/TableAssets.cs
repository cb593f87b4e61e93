/*
 * Asset mapping upgrade levels to mixing table and small table art locations.
 */
using UnityEngine;
using Lanretor.AssetLocation;

[CreateAssetMenu(fileName = "TableAssets", menuName = "ScriptableObjects/TableAssets")]
public class TableAssets : ScriptableObject {

	[SerializeField]
	private UpgradeAsset mixingTableAsset;
	[SerializeField]
	private UpgradeAsset smallTableAsset;

	/// <summary>
	/// Levels are 1-based, so level 1 reads entry 0 of the UpgradeAsset.
	/// </summary>
	public AssetLocation MixingTableAssetForLevel(int level) {
		return mixingTableAsset.GetAssetLocationForLevel (level - 1);
	}

	public AssetLocation SmallTableAssetForLevel(int level) {
		return smallTableAsset.GetAssetLocationForLevel (level - 1);
	}
}
