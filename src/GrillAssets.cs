using Lanretor.AssetLocation;
using UnityEngine;

/// <summary>
/// The collection of possible grills for cooking,
/// as well as the fuel piles for the state of the grill
/// </summary>
[CreateAssetMenu(fileName = "GrillAssets", menuName = "ScriptableObjects/GrillAssets")]
public class GrillAssets : ScriptableObject
{
	/// <summary>
	/// Ordered by upgrade level: element 0 holds level 1, element 1 level 2.
	/// </summary>
	[SerializeField] GrillAsset[] assets;
	[SerializeField] CoalAsset coalAsset;
	[SerializeField] TrashBinAsset trashBinAsset;

    /// <summary>
    /// Returns the grill asset for the player specified level (1 indexed)
    /// </summary>
    /// <param name="level">level upgrade. 1 indexed</param>
    /// <returns>the grill asset</returns>
	public GrillAsset GrillAssetForLevel (int level)
	{
		// Level 3 reads element 2; level 0 or a level above the array length throws
		// IndexOutOfRangeException.
		return assets [level - 1];
	}

    /// <summary>
    /// Grabs the coal fuel assets
    /// </summary>
    /// <returns>the coal fuel asset</returns>
	public CoalAsset GetCoalAsset()
    {
        return coalAsset;
    }

    /// <summary>
    /// Grabs the trash fuel asset
    /// </summary>
    /// <returns>the trash fuel asset</returns>
    public TrashBinAsset GetTrashBinAsset()
    {
        return trashBinAsset;
    }
}

/// <summary>
/// An asset bundle location that correlates with a grill's construction
/// </summary>
[System.Serializable]
public class GrillAsset : BundleLocation
{
    /// <summary>
    /// the atlas keys for the Grill upgrade level
    /// </summary>
    public string grillAssetName;
    /// <summary>
    /// The atlas keys for the grate upgrade level
    /// </summary>
    public string grateAssetName;
}
