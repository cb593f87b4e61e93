/*
 * Holds serializable per-cup configuration: drop area layout, asset names for cup, fill, add-on
 * and rune sprites, and tables that map a fill percentage to a sprite scale and position. The
 * lookups index their lists by position with no bounds check, so each list must line up with the
 * fill, add-on and rune indexes used elsewhere. FillFillerData walks an ordered list of
 * ScaleFillerData keyframes and interpolates between the two that surround a percentage.
 * UniversalCupDetail gives one add-on z order per key, shared by every cup.
 */
using System;
using System.Collections.Generic;
using Lanretor.AssetLocation;
using UnityEngine;

[Serializable]
public class CupDetail
{
	//the prefix of the prefab, e.g. "TallGlass"
	//make sure that you have one of each suffix
	//TallGlass_Placeholder, TallGlass_Back, TallGlass_Front
	public CupSize cupSize;
	public string namePrefix;
	public Vector2 dropAreaOffset;
	public Vector2 dropAreaSize;
	public Vector3 dropPoint;
	public float dropHeight;
	[SerializeField]
	private List<int> addOnSorting;

	public CupDetailAssetData assetsLocation;
	public CupThumbnailAssetData thumbnailData;

	public List <FillFillerData> progressFillTables = new List<FillFillerData>();
	public List <GameObject> runeParticles;

	public int OrderForIndex( int index )
	{
		// The index must be inside the sorting list set in the inspector, or this throws.
		return addOnSorting[index];
	}
}

[Serializable]
public class UniversalCupDetail
{
	[SerializeField]
	private AddOnZOrder[] addOnZOrders;

	public int GetAddOnZOrder( string key )
	{
		foreach ( AddOnZOrder order in addOnZOrders )
		{
			if ( key == order.key )
			{
				return order.zOrder;
			}
		}

		// Unknown keys fall back to z order 0; with duplicate keys the first entry wins.
		return 0;
	}
}

[Serializable]
public class FillFillerData
{
	public List<ScaleFillerData> scaleFillers;
	public float min;
	public float max;

	public FillFillerData( List<ScaleFillerData> scaleFillers, float min, float max )
	{
		this.scaleFillers = scaleFillers;
		this.min = min;
		this.max = max;
	}

	/// <summary>
	/// Expects scaleFillers sorted by ascending ratio. left ends as the last key at or below
	/// percent and right as the key after it; a percent below the first key returns the first key,
	/// one at or past the last key returns the last key unchanged, and an empty list returns null.
	/// </summary>
	public ScaleFillerData DataForPercent( float percent )
	{
		ScaleFillerData left = null;
		ScaleFillerData right = null;

		for ( int i = 0; i < scaleFillers.Count; ++i )
		{
			ScaleFillerData l = null;
			ScaleFillerData r = null;

			l = scaleFillers[i];

			if ( i + 1 < scaleFillers.Count )
			{
				r = scaleFillers[i+1];
			}

			if ( l.ratio > percent )
			{
				if ( i == 0 )
				{
					left = scaleFillers[i];
					right = null;
				}
				else
				{
					break;
				}
			}
			else
			{
				left = l;
				right = r;
			}
		}

		if ( right == null )
		{
			return left;
		}

		if ( left == null )
		{
			return right;
		}

		// Example: keys at 0.2 and 0.6 with percent 0.5 give c = (0.5 - 0.2) / (0.6 - 0.2) = 0.75,
		// three quarters of the way from left to right.
		float c = ( percent - left.ratio ) / ( right.ratio - left.ratio );
		Vector3 scale = Vector3.Lerp( left.scale, right.scale, c );
		Vector3 position = Vector3.Lerp( left.position, right.position, c );
		// The result is a new keyframe carrying the requested percent as its ratio.
		return new ScaleFillerData( percent, position, scale );
	}
}

[Serializable]
public class ScaleFillerData
{
	public float ratio;
	public Vector3 scale;
	public Vector3 position;

	public ScaleFillerData( float ratio, Vector3 position, Vector3 scale)
	{
		this.ratio = ratio;
		this.position = position;
		this.scale = scale;
	}
}

[Serializable]
public class CondimentFillData
{
	public string key;
	public List<Vector3> positions;

	public CondimentFillData( string key, List<Vector3> positions )
	{
		this.key = key;
		this.positions = positions;
	}
}

[Serializable]
public class CupDetailAssetData : BundleLocation
{
	//the asset names
	public string frontSprite;
	public string backSprite;
	public string topSprite;

	[SerializeField]
	protected List <FillSpriteData> fills;

	[SerializeField]
	protected List<string> fillTops;

	[SerializeField]
	protected List<string> addOnSprites;

	[SerializeField]
	protected List<string> eventAddOnSprites;


	[SerializeField]
	protected List<string> runeSprites;

	//list must include an "" for REGULAR, the index must match your pouring table indexes, e.g. if AddOns = {"", "Cheese" }, then the pouring table should match
	//Cheese in that position

	//make sure the sprite is exported in your bundle

	public int FillCount
	{
		get{ return fills.Count; }
	}

	public string FillForIndex( int level )
	{
		// level indexes fills directly and must be below FillCount.
		return fills[level].fillSprite;
	}

	public FillSpriteData FillSpriteDataForIndex( int level )
	{
		return fills[level];
	}

	public string FillTopForIndex( int level )
	{
		return fillTops[ level ];
	}

	public string AddOnKeyForIndex( int index )
	{
		// When GameManager reports a special drop found in the venue, a non-empty event sprite
		// name replaces the regular one at the same index, so both lists must be as long as the
		// add-on indexes used.
		if ( Bribedex.Singleton<GameManager>.Instance.IsSpecialDropFoundInVenue() && eventAddOnSprites[index] != string.Empty )
		{
			return eventAddOnSprites [index];
		}

		return addOnSprites [index];
	}

	public string RuneKeyForIndex( int index )
	{
		return runeSprites[index];
	}
}

[Serializable]
public class CupThumbnailAssetData : CupDetailAssetData
{
	public float cupThumbHeight;
	public Vector3 assetScale;

	[SerializeField]
	protected List<string> divisions;

	public string DividerForIndex( int level )
	{
		return divisions[level];
	}
}

[Serializable]
public class FillSpriteData
{
	public string fillSprite;
	public Vector3 fillPosition = Vector3.zero;
}
