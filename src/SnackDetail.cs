/*
 * Serialized setup for one snack kind. It turns upgrade tables into per-level price, cooking time
 * and count, and builds an uncooked SnackData.
 */
using System;
using System.Collections.Generic;
using Lanretor.AssetLocation;
using UnityEngine;

[Serializable]
public class SnackDetail
{
	[Serializable]
	public class SnackBundle : BundleLocation
	{
		public string thumbnail;
		public string uncookedSprite;
		public string cookedSprite;
		public string iconSprite;
		public List<string> addOnSprites;
		
		public SnackBundle()
		{
		}
		
		public string AddOnKeyForIndex(int index)
		{
			return addOnSprites[index];
		}
	}
	
	public string key;
	
	public string priceUpgradeKey;
	public string countUpgradeKey;
	public string cookingTimeKey;
	
	[SerializeField]
	UpgradeString price;
	
	[SerializeField]
	UpgradeString cookingTime;
	
	[SerializeField]
	UpgradeString cookCount;
	
	[SerializeField]
	float restockCost;
	
	[SerializeField]
	float patienceRefill;
	
	public SnackBundle bundle;
	
	public SnackDetailAssetData assetsLocation;
	public SnackThumbnailAssetData thumbnailLocation;
	
	public SnackDetail()
	{
	}
	
	public void OnStart()
	{
	}
	
	/// <summary>
	/// priceLevel is passed directly as a 0-based table index, and the snack starts uncooked.
	/// </summary>
	public SnackData Data(int priceLevel)
	{
		return new SnackData(key, GetPriceForLevel(priceLevel), patienceRefill)
		{
			isCooked = false
		};
	}
	
	public float GetPriceForLevel(int level)
	{
		return price.GetFloatForLevel(level);
	}
	
	/// <summary>
	/// Returns the flat restockCost whatever the level.
	/// </summary>
	public float GetRestockPriceForLevel(int level)
	{
		return restockCost;
	}
	
	public float GetCookingTimeForLevel(int level)
	{
		return cookingTime.GetFloatForLevel(level);
	}
	
	public int GetCookingCountForLevel(int level)
	{
		// Reads the table as an int rather than a float.
		return cookCount.GetIntForLevel(level);
	}
	
	public float GetPatienceRefill()
	{
		return patienceRefill;
	}
}
