/*
 * Pairs an upgrade key with a minimum level; the condition holds when the saved level is at least
 * that minimum.
 */
using UnityEngine;
using System;

[Serializable]
public class ShopUpgradeRequirement
{
	[SerializeField]
	string key;
	
	[SerializeField]
	int level;
	
	public ShopUpgradeRequirement(string key, int level)
	{
		this.key = key;
		this.level = level;
	}
	
	public bool ConditionsMet()
	{
		int actualLevel = PlayerSaveData.Instance.LevelForKey(key);
		return (actualLevel >= level);
	}
}
