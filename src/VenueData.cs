/*
 * Serialized setup for one venue: costs, assets, goals and tables that vary by day range. Each day
 * lookup scans its table in order and returns the first entry whose range covers the day, or 0
 * when none does. A range covers a day when the day falls between startDay and endDay inclusive.
 * An endDay below startDay marks a range with no end, running from startDay onward.
 */
using System;
using Lanretor.AssetLocation;
using UnityEngine;

[Serializable]
public class VenueData
{
	public int index;
	public string name;
	public string key;
	public string description;
	public AssetLocation thumbnail;
	public AssetLocation background;
	public GameObject backgroundParticles;
	public int cost;
	public int rubyCost;
	public int sapphireCost;
	public AudioClip music;
	public int emblemBonus;
	public BoostCost boostCost;
	
	public VenueGoal[] venueGoals;
	public CustomerChance[] customerChance;
	public CustomerChance[] specialCustomerChance;
	public float drinkOrderChance;
	public RangeSpecificInt[] dayDurationOverride;
	public OrderProgression[] ordersPerCustomer;
	public OrderProgression[] componentsPerOrder;
	public OrderProgression[] snackComponentsPerOrder;
	public RangeSpecificIntRange[] totalComponents;
	public RangeSpecificFloatRange[] arrivalRates;
	public RangeSpecificInt[] maxCupLayers;
	public OrderProgression[] customersPerArrival;
	public BossOrderSet bossOrderSet;
	
	int totalChance;
	
	public VenueData()
	{
		
	}
	
	/// <summary>
	/// Copies the weights into an array, lets Balance pick an index, and returns that customer's
	/// key.
	/// </summary>
	public string GetRandomCustomer()
	{
		int[] tmp = new int[customerChance.Length];
		for (int i = 0; i < tmp.Length; i++)
		{
			tmp[i] = customerChance[i].chance;
		}
		int index = Balance.WeightedRandomizer(tmp);
		return customerChance[index].key; 
	}
	
	public string GetRandomSpecialCustomer()
	{
		int[] tmp = new int[specialCustomerChance.Length];
		for (int i = 0; i < tmp.Length; i++)
		{
			tmp[i] = specialCustomerChance[i].chance;
		}
		int index = Balance.WeightedRandomizer(tmp);
		return specialCustomerChance[index].key; 
	}
	
	public bool IsDrinkOrder()
	{
		// Random.value lies in [0, 1], so a chance of 1 is always true.
		return (UnityEngine.Random.value <= drinkOrderChance);
	}
	
	/// <summary>
	/// Only inclusive ranges apply here; this table has no open-ended case.
	/// </summary>
	public int GetDayDurationOverride(int day)
	{
		foreach (RangeSpecificInt ov in dayDurationOverride)
		{
			if (day >= ov.startDay && day <= ov.endDay)
			{
				return ov.value;
			}
		}
		return 0;
	}
	
	public int GetOrderCount(int day)
	{
		foreach (OrderProgression op in ordersPerCustomer)
		{
			// For example, an entry with startDay 10 and endDay 0 matches day 10 and every later
			// day.
			if (day >= op.startDay && day <= op.endDay || (day >= op.startDay && op.endDay < op.startDay))
			{
				// Adds 1 to turn the picked index into a count, so index 0 means one order.
				return Balance.WeightedRandomizer(op.chance.GetPreferenceList()) + 1;
			}
		}
		return 0;
	}
	
	public int GetComponentCount(int day)
	{
		foreach (OrderProgression op in componentsPerOrder)
		{
			if (day >= op.startDay && day <= op.endDay || (day >= op.startDay && op.endDay < op.startDay))
			{
				return Balance.WeightedRandomizer(op.chance.GetPreferenceList()) + 1;
			}
		}
		return 0;
	}
	
	public int GetSnackComponentCount(int day)
	{
		foreach (OrderProgression op in snackComponentsPerOrder)
		{
			if (day >= op.startDay && day <= op.endDay || (day >= op.startDay && op.endDay < op.startDay))
			{
				return Balance.WeightedRandomizer(op.chance.GetPreferenceList()) + 1;
			}
		}
		return 0;
	}
	
	public int GetMinComponentsForDay(int day)
	{
		foreach (RangeSpecificIntRange op in totalComponents)
		{
			if (day >= op.startDay && day <= op.endDay ||
				(day >= op.startDay && op.endDay < op.startDay))
			{
				return op.min;
			}
		}
		return 0;
	}
	
	public int GetMaxComponentsForDay(int day)
	{
		foreach (RangeSpecificIntRange op in totalComponents)
		{
			if (day >= op.startDay && day <= op.endDay || 
				(day >= op.startDay && op.endDay < op.startDay))
			{
				return op.max;
			}
		}
		return 0;
	}
	
	public float GetArrivalRateForDay(int day)
	{
		foreach (RangeSpecificFloatRange rs in arrivalRates)
		{
			if (day >= rs.startDay && day <= rs.endDay || (day >= rs.startDay && rs.endDay < rs.startDay))
			{
				// Picks a random value between the range's min and max.
				return (UnityEngine.Random.Range(rs.min, rs.max));
			}
		}
		return 0;
	}
	
	public float GetAverageArrivalRate(int day)
	{
		foreach (RangeSpecificFloatRange rs in arrivalRates)
		{
			if (day >= rs.startDay && day <= rs.endDay || (day >= rs.startDay && rs.endDay < rs.startDay))
			{
				// Midpoint of the range: min 2 and max 4 give 3.
				return (rs.min + rs.max) / 2;
			}
		}
		return 0;
	}
	
	
	public int GetMaxCupLayers(int day)
	{
		foreach (RangeSpecificInt op in maxCupLayers)
		{
			if (day >= op.startDay && day <= op.endDay || (day >= op.startDay && op.endDay < op.startDay))
			{
				return op.value;
			}
		}
		return 0;
	}
	
	public int GetCustomersPerArrival(int day)
	{
		foreach (OrderProgression op in customersPerArrival)
		{
			if (day >= op.startDay && day <= op.endDay || (day >= op.startDay && op.endDay < op.startDay))
			{
				return Balance.WeightedRandomizer(op.chance.GetPreferenceList()) + 1;
			}
		}
		return 0;
	}
	
	public BossOrder GetBossOrderForDay(int day)
	{
		// Uses integer division: day 9 gives 0, day 19 gives 1, and days below 9 give -1.
		int index = ((day + 1) / 10) - 1; // (11/10) - 1
		// Capped at 5, so day 69 and later all use the last set.
		index = Mathf.Min(index, 5);
		
		return new BossOrder()
		{
			potions = bossOrderSet.potions.GetIntForLevel(index),
			layers = bossOrderSet.layers.GetIntForLevel(index),
			maxEssences = bossOrderSet.maxEssences.GetIntForLevel(index),
			maxAddOns = bossOrderSet.maxAddOns.GetIntForLevel(index),
			snacks = bossOrderSet.snacks.GetIntForLevel(index)
		};
	}
}
