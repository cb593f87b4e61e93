/*
 * Loads per-rarity display settings for guests and indexes them by GuestRarity when the asset is
 * enabled. Lookups then go through that table, so OnEnable must have run before either lookup
 * method is called.
 */
using System;
using System.Collections;
using UnityEngine;
using Lanretor.AssetLocation;

[CreateAssetMenu(fileName = "GuesRarityDetails", menuName = "ScriptableObjects/GuesRarityDetails")]
public class GuestRarityDetails : JSONScriptableObject
{
	public GuestRarityDetail[] rarityDetails;
	private Hashtable rarityTable;

	public AssetLocation portraitFrameMask;

	private void OnEnable()
	{
		rarityTable = new Hashtable();

		foreach (GuestRarityDetail details in rarityDetails)
		{
			// Add throws if two details share the same rarity key, so each rarity may appear only
			// once.
			rarityTable.Add(details.key, details);
		}
	}

	public GuestRarityDetail GuestRarityDetail(GuestRarity rarity)
	{
		// The Hashtable indexer returns null for an absent key, so a rarity with no entry yields
		// null instead of throwing.
		return (GuestRarityDetail)rarityTable[rarity];
	}

	public AssetLocation FrameIconLocationForKey(GuestRarity key)
	{
        GuestRarityDetail details =  (GuestRarityDetail)rarityTable[key];
        // The null check turns a missing rarity into a null location instead of a
        // NullReferenceException.
        if (details != null)
        {
            return details.frameIconLocation;
        }
        else
        {
            return null;
        }
	}
}

[System.Serializable]
public class GuestRarityDetail
{
	public GuestRarity key;
	public AssetLocation frameIconLocation;
    public int starCount;

	// Wallpaper Style
	public bool useWallpaper;
	public AssetLocation wallpaperSprite;
	public Color wallpaperColor;

	// Particle Style
	public GameObject particleFrontPrefab;
	public Vector3 frontScale;
    public GameObject particleBackPrefab;
    public Vector3 backScale;
    public Color topColor;
    public Color bottomColor;
}
