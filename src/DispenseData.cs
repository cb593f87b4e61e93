/*
 * Describes drink dispenser art. DispenserBlueprint holds arrays of dispenser and tap asset sets
 * and picks one of each from upgrade levels to build a DispenserDetail, which then holds tap
 * sprites and a map from fill level to asset location created on first use.
 */
using System;
using System.Collections;
using Lanretor.AssetLocation;
using UnityEngine;

[Serializable]
public class DispenserBlueprint
{
	public DispenserAssets[] dispensers;
	public TapAssets[] taps;

	public DispenserDetail DetailForLevel( DispenserLevelList list )
	{
		DispenserDetail detail = new DispenserDetail();

		// Levels are 1-based: capacity level 1 picks dispensers[0] and fill rate level 2 picks
		// taps[1]; level 0 or a level past the array length throws.
		DispenserAssets dispenser = dispensers[list.capacityLevel - 1]; //necessary plus 1, since capacity level - 1 is the tap index
		detail.dispenserAssets = dispenser;
		detail.tapAssets = taps[ list.fillRateLevel - 1 ]; //necessary plus 1, since fill rate - 1 is the tap index

		return detail;
	}

	[Serializable]
	public class DispenserFillValue
	{
		public FillLevel fillKey;
		public Sprite sprite;
	}
}

[Serializable]
public class DispenserAssets : BundleLocation
{
	public string frontSprite;
	public string backSprite;

	public string fullSprite;
	public string halfSprite;
	public string nearEmptySprite;

	public string fullSpriteTop;
	public string halfSpriteTop;
	public string nearEmptySpriteTop;
}

[Serializable]
public class TapAssets : BundleLocation
{ 
	public TapAssetPair[] pairs;
}

[Serializable]
public class TapAssetPair
{
	public string upSprite;
	public string downSprite;
}

[Serializable]
public class DispenserDetail
{
	public string key;
	public Sprite[] tapSprites;
	private Hashtable fillSprites;

	public DispenserAssets dispenserAssets;
	public TapAssets tapAssets;

	public Sprite TapSpriteForIndex( int position )
	{
		return tapSprites[ position ];
	}

	public void AddSpriteLocationForFill( FillLevel level, AssetLocation location )
	{
		// The map exists only after the first add, so FillAssetLocation needs at least one prior
		// call to this method.
		if ( fillSprites == null )
		{
			fillSprites = new Hashtable();
		}
		// A later add for the same level replaces the earlier location.
		fillSprites[ level ] = location;
	}

	public AssetLocation FillAssetLocation( FillLevel level )
	{	
		// A level never added gives null from the Hashtable lookup.
		return (AssetLocation)fillSprites[ level ];
	}

	[Serializable]
	public class DispenserFillValue
	{
		public FillLevel fillKey;
		public Sprite sprite;
	}
}
