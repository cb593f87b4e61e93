/*
 * Builds a shop upgrade from a parsed dictionary, where "description", "prices" and "max_level"
 * are required and every other entry is optional. Initialize then sets price tables without
 * values, and thumbs with a blank bundle or asset name, to null, so the lookups below treat them
 * as absent. The price, ruby and sapphire lookups take 1-based levels and map them to 0-based
 * table entries, with level 0 costing nothing. Progress and the requirement checks read saved
 * levels from PlayerSaveData.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class ShopUpgradeItem : ShopUpgradeBase
{
	public string title;
	public UpgradeString prices;
	public UpgradeString rubies;
	public UpgradeString sapphires;
	public int maxLevel;
	public UpgradeString values;
	public List<ShopUpgradeRequirement> levelRequirements;
	
	public Lanretor.AssetLocation.AssetLocation thumb;
	public String details;
	public String ratingBackground;
	public String ratingFill;
	public String previewKey;
	
	public ShopUpgradeItem(Dictionary<string, object> dictionary) : base(dictionary)
	{
		title = (string)dictionary["description"];
		prices = new UpgradeString((string)dictionary["prices"]);
		
		if (dictionary.ContainsKey("rubies"))
		{
			rubies = new UpgradeString((string)dictionary["rubies"]);
		}
		
		if (dictionary.ContainsKey("sapphires"))
		{
			sapphires = new UpgradeString((string)dictionary["sapphires"]);
		}
		
		// Parsed integers arrive boxed as long, so they are unboxed to long first; casting the
		// object straight to int would throw InvalidCastException.
		maxLevel = (int)(long)dictionary["max_level"];
		
		if (dictionary.ContainsKey("values"))
		{
			string v = (string)dictionary["values"];
			values = new UpgradeString(v);
		}
		
		if (dictionary.ContainsKey("thumb"))
		{
			// The thumb is a two-element list: bundle name, then asset name.
			List<object> paths = (List<object>)dictionary["thumb"];
			
			string bundle = (string)paths[0];
			string item = (string)paths[1];
			
			thumb = new Lanretor.AssetLocation.AssetLocation(bundle, item);
		}
		
		if (dictionary.ContainsKey("details"))
		{
			details = (string)dictionary["details"];
		}
		
		if (dictionary.ContainsKey("ratings"))
		{
			// The order is fill, then background.
			List<object> ratings = (List<object>)dictionary["ratings"];
			ratingFill = (string)ratings[0];
			ratingBackground = (string)ratings[1];
		}
		
		if (dictionary.ContainsKey("preview"))
		{
			previewKey = (string)dictionary["preview"];
		}
		
		// Requirements come as one list per level, each holding [key, level] pairs. They are all
		// flattened into one list, so the grouping by level is lost.
		if (dictionary.ContainsKey("requirements"))
		{
			levelRequirements = new List<ShopUpgradeRequirement>();
			List<object> requirements = (List<object>)dictionary["requirements"];
			
			for (int r = 0; r < requirements.Count; r++)
			{
				// This local hides the field, which is why the add below goes through
				// this.levelRequirements.
				List<object> levelRequirements = (List<object>)requirements[r];
				
				if (levelRequirements.Count > 0)
				{
					foreach (List<object> item in levelRequirements)
					{
						string key = (string)item[0];
						int level = (int)(long)item[1];
						this.levelRequirements.Add(new ShopUpgradeRequirement(key, level));
					}
				}
			}
		}
		
	}
	
	public void Initialize()
	{
		if (sapphires != null && !sapphires.HasValue())
		{
			sapphires = null;
		}
		
		if (rubies != null && !rubies.HasValue())
		{
			rubies = null;
		}
		
		if (prices != null && !prices.HasValue())
		{
			prices = null;
		}
		
		if (values != null && !values.HasValue())
		{
			values = null;
		}
		
		if (thumb != null)
		{
			if (thumb.assetBundleName.Length == 0 || thumb.assetName.Length == 0)
			{
				thumb = null;
			}
		}
	}
	
	/// <summary>
	/// Sums the prices from level through maxLevel, both included. For example, level 2 with
	/// maxLevel 4 adds price entries 1, 2 and 3.
	/// </summary>
	public float UpgradePriceToMaxLevel(int level)
	{
		float amount = 0;
		
		for (int i = level; i <= maxLevel; i++)
		{
			amount += UpgradePriceForLevel(i);
		}
		
		return amount;
	}
	
	/// <summary>
	/// Level 1 reads entry 0. Level 0, or a missing table, gives 0.
	/// </summary>
	public float UpgradePriceForLevel(int level)
	{
		if (level == 0 || prices == null)
		{
			return 0;
		}
		
		return prices.GetFloatForLevel(level-1);
	}
	
	public float UpgradeRubiesForLevel(int level)
	{
		if (level == 0 || rubies  == null)
		{
			return 0;
		}
		
		return rubies.GetFloatForLevel(level-1);
	}
	
	public float UpgradeSapphiresForLevel(int level)
	{
		if (level == 0 || sapphires == null)
		{
			return 0;
		}
		
		return sapphires.GetFloatForLevel(level-1);
	}
	
	/// <summary>
	/// The level argument is not used. The result is false if any stored requirement is unmet, and
	/// true when there are none.
	/// </summary>
	public bool CanUpgradeToLevel(int level)
	{
		if (levelRequirements != null && levelRequirements.Count > 0)
		{
			foreach (ShopUpgradeRequirement requirement in levelRequirements)
			{
				if (!requirement.ConditionsMet())
				{
					return false;
				}
			}
		}
		
		return true;
	}

	public void OnBuy(int level)
	{
	}
	
	public string Title()
	{
		return title;
	}
	
	/// <summary>
	/// Saved level divided by maxLevel in float: level 3 of 5 gives 0.6.
	/// </summary>
	public float Progress()
	{
		int level = PlayerSaveData.Instance.LevelForKey(key);
		return (float)level / (float)maxLevel;
	}
	
	/// <summary>
	/// Gives the fraction of the way from the first value to the last, using 0-based indices
	/// directly, unlike the price lookups. For example, with first 10, last 20 and current 15 the
	/// result is 0.5; Abs keeps falling tables positive.
	/// </summary>
	public float ValueLevelProgress(int level)
	{
		if (values != null)
		{
			float first = values.GetFloatForLevel(0);
			float last = values.GetFloatForLevel(maxLevel);
			float current = values.GetFloatForLevel(level);
			
			return (Mathf.Abs((current - first) / (last-first)));
		}
		else
		{
			return 0;
		}
	}
}
