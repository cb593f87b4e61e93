/*
 * Holds the price tier entries of an asset and finds them by PriceTier. Each tier gives a fixed
 * unlock cost and an upgrade cost that rises linearly with level from a base value.
 */
using System;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "GuestPriceTiers", menuName = "ScriptableObjects/GuestPriceTiers")]
public class GuestPriceTiers : JSONScriptableObject
{
	public GuestPriceTier[] priceTiers;
	private Hashtable tierTable;

	private void OnEnable()
	{
		tierTable = new Hashtable();

		foreach (GuestPriceTier tier in priceTiers)
		{
			// Hashtable.Add throws on a repeated key, so each priceTier must appear only once in
			// the array.
			tierTable.Add(tier.priceTier, tier);
		}
	}

	public GuestPriceTier PriceTierForKey(PriceTier priceTier)
	{
        // Scans the serialized array in order and returns the first matching tier, or null if none
        // matches.
        foreach (GuestPriceTier tier in priceTiers)
        {
            if (tier.priceTier == priceTier)
            {
                return tier;
            }
        }

        return null;
	}
}

[System.Serializable]
public class GuestPriceTier
{
	public PriceTier priceTier;
	public CurrencyCost cost;
	public CurrencyCost upgradeBase;
	public float increment;

	public CurrencyCost UnlockCost()
	{
		return cost;
	}

	public CurrencyCost CostForLevel(int level)
	{
		// Keeps the base currency type and adds level times increment to it. For example, base
		// 100, increment 25 and level 3 give 175.
		return new CurrencyCost(upgradeBase.type, upgradeBase.cost + (level * increment));
	}
}
