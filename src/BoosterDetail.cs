/*
 * Describes a booster's configuration and produces BoosterData with a random amount.
 * BoosterFillMap names the gem sprite for each fill level.
 */
using Lanretor.AssetLocation;
using UnityEngine;

[System.Serializable]
public class BoosterDetail
{
    public string unlockKey;
    public string key;
    public int index;
    public Range amountRange;
    public AssetLocation thumbnail;
    public BoosterFillMap gemSprites;
    
    public BoosterData BoosterData()
    {
        // For integer bounds, adding 1 to max makes max itself reachable, because Unity's integer
        // Random.Range excludes its upper bound: min 5 and max 10 roll 5 to 10. The amount is
        // passed as the price argument.
        var amount = Random.Range(amountRange.min, amountRange.max + 1);
        var data = new BoosterData(key, index, thumbnail, amount);
        return data;
    }

    public string AssetForLevel(FillLevel level)
    {
        return gemSprites.AssetnameForLevel(level);
    }
}

[System.Serializable]
public class BoosterBag : BundleLocation
{
    public string bagSprite;
}

[System.Serializable]
public class BoosterFillMap : BundleLocation
{
    public string full;
    public string half;
    public string nearempty;
    public string empty;

    public string AssetnameForLevel(FillLevel level)
    {
        if (level == FillLevel.Full)
        {
            return full;
        }
        else if (level == FillLevel.Half)
        {
            return half;
        }
        else if (level == FillLevel.NearEmpty)
        {
            return nearempty;
        }
        else
        {
            return empty;
        }
    }
}
