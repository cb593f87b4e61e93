/*
 * Small serializable data types: coal and trash-bin asset names, a weighted rarity picker, a
 * per-level payment bonus, and a currency-and-amount pair.
 */
using System;
using UnityEngine;
using Lanretor.AssetLocation;

[Serializable]
public class CoalAsset: BundleLocation
{
  public string[] normalCoalAssetName;
  public string[] burningCoalAssetName;
}

[Serializable]
public class TrashBinAsset : BundleLocation
{
    public string trashBinAssetName;
}


/// <summary>
/// Weighted rarity picker. Initialize must run before RandomRarity so that the weights array
/// exists.
/// </summary>
[Serializable]
public class RarityDecider {

	[Serializable]
	private class RarityPair {
		public GuestRarity rarity;
		public int weight;
	}

	[SerializeField] private RarityPair[] pairs;

	private int[] weights;

	public void Initialize()
	{
		// Copies the weights in pair order, so the index the randomizer returns points back to the
		// matching pair.
		weights = new int[pairs.Length];
		for (int i = 0; i < pairs.Length; i++)
		{
			weights[i] = pairs[i].weight;
		}
	}

	public GuestRarity RandomRarity()
	{
		int randomIndex = Balance.WeightedRandomizer(weights);
		return pairs[randomIndex].rarity;
	}
}

[Serializable]
public class PaymentBonus {
    public float baseValue;
    public float incrementValue;

    /// <summary>
    /// Linear in level, and levels of 0 or below give no bonus. With baseValue 10 and
    /// incrementValue 2: level 1 gives 10 and level 3 gives 10 + 2 × 2 = 14.
    /// </summary>
    public float GetBonusForLevel(int level)
    {
        if (level <= 0)
        {
            return 0.0f;
        }
        return baseValue + (level - 1) * incrementValue;
    }
}

[Serializable]
public class CurrencyCost {
    public CurrencyType type;
    public float cost;

    public CurrencyCost (CurrencyType type, float cost)
    {
        this.type = type;
        this.cost = cost;
    }

    /// <summary>
    /// Static factory that only wraps the constructor.
    /// </summary>
    public static CurrencyCost NewCost (CurrencyType type, float cost)
    {
        return new CurrencyCost(type, cost);
    }
}
