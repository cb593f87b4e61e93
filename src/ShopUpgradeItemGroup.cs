/*
 * Groups shop upgrades under a descriptor item and reports combined progress across its children,
 * which are added through AddChild.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class ShopUpgradeItemGroup : ShopUpgradeBase
{
	public enum ShopUpgradeType
	{
		Single = 0,
		Group = 1
	}
	
	[HideInInspector]
	public ShopUpgradeItem descriptor;
	public string descriptorKey;
	[HideInInspector]
	public List<ShopUpgradeItem> children;
	public List<string> childrenKeys;
	
	public ShopUpgradeType type;
	
	public ShopUpgradeItemGroup(Dictionary<string, object> dictionary) : base(dictionary)
	{
		children = new List<ShopUpgradeItem>();
		
		string t = (string)dictionary["type"];
		// Any type string other than "SINGLE" becomes Group.
		type = (t == "SINGLE") ? ShopUpgradeType.Single : ShopUpgradeType.Group;
	}
	
	public void AddChild(ShopUpgradeItem item)
	{
		children.Add(item);
	}
	
	public string Title()
	{
		return descriptor.title;
	}
	
	/// <summary>
	/// Sums the saved levels over the sum of max levels. For example, children at 1 of 3 and 2 of 2
	/// give 3/5 = 0.6.
	/// </summary>
	public float Progress()
	{
		int totalMaxLevel = 0;
		int value = 0;
		
		foreach (ShopUpgradeItem item in children)
		{
			value += PlayerSaveData.Instance.LevelForKey(item.key);
			totalMaxLevel += item.maxLevel;
		}
		
		return (float)value / (float)totalMaxLevel;
	}
}
