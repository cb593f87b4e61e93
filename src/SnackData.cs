/*
 * A snack being served. Each accepted add-on raises its price and patience, and Equals compares
 * snacks by key and add-on indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SnackData
{
	public string key;
	public float price;
	public float patience;
	public bool isCooked;
	
	public List<AddOnData> addOns;
	
	public Sprite thumbnail;
	
	public SnackData(string key, float price, float patience)
	{
		this.key = key;
		this.price = price;
		this.patience = patience;
		addOns = new List<AddOnData>();
	}
	
	/// <summary>
	/// Adds the add-on's price and patience refill to the running totals.
	/// </summary>
	public void AddAddOn(AddOnData data)
	{
		addOns.Add(data);
		price += data.price;
		patience += data.patienceRefill;
	}
	
	/// <summary>
	/// Accepts only add-ons placed on snacks, and at most one of each type.
	/// </summary>
	public bool CanAdd(AddOnData data)
	{
		if (data.placement != AddOnPlacement.Snack)
		{
			return false;
		}
		
		foreach (AddOnData ad in addOns)
		{
			if (ad.type == data.type)
			{
				return false;
			}
		}
		
		return true;
	}
	
	public bool IsCleanable()
	{
		return (addOns.Count > 0);
	}
	
	/// <summary>
	/// For each add-on here, looks for one in other with the same index. All must be found, and the
	/// counts must already match, so order does not matter.
	/// </summary>
	public bool Equals(SnackData other)
	{
		if (key == other.key && addOns.Count == other.addOns.Count)
		{
			int ok = 0;
			
			for (int i = 0; i < addOns.Count; i++)
			{
				for (int j = 0; j < other.addOns.Count; j++)
				{
					if (addOns[i].index == other.addOns[j].index)
					{
						ok++;
						break;
					}
				}
			}
				
			if (ok == addOns.Count)
			{
				return true;
			}
		}
		
		return false;
	}
}
