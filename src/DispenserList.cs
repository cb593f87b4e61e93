/*
 * Turns upgrade levels into dispenser settings. DispenserLevelList carries the four levels, and
 * these feed the shared blueprint or a per-index parameter blueprint, which reads each stat at its
 * matching level. Separately, DispenserKeys records are indexed by dispenserKey for lookup.
 */
using System;
using System.Collections;
using UnityEngine;


/// <summary>
/// Value type holding the four upgrade levels that are read independently when parameters are
/// built.
/// </summary>
public struct DispenserLevelList {
    public int qualityLevel;
    public int capacityLevel;
    public int restockRateLevel;
    public int fillRateLevel;

    public DispenserLevelList(int quality, int capacity, int restockRate, int fillRate)
    {
        qualityLevel = quality;
        capacityLevel = capacity;
        restockRateLevel = restockRate;
        fillRateLevel = fillRate;
    }
}

[CreateAssetMenu(fileName = "DispenserList", menuName = "ScriptableObjects/DispenserList")]
public class DispenserList : ScriptableObject 
{
    [SerializeField] private DispenserBlueprint blueprint;
    [SerializeField] private DispenserParameterBlueprint[] dispensers;
    [SerializeField] private DispenserKeys[] dispenserKeys;
    private Hashtable dispenserKeyTable;

    private void OnEnable()
    {
        dispenserKeyTable = new Hashtable();
        foreach (DispenserKeys keys in dispenserKeys)
        {
            // Duplicate dispenserKey values make Hashtable.Add throw.
            dispenserKeyTable.Add(keys.dispenserKey, keys);
        }
    }

    public DispenserDetail DispenserDetailForLevel(DispenserLevelList levelList)
    {
        DispenserDetail detail = blueprint.DetailForLevel(levelList);
        return detail;
    }

    /// <summary>
    /// Index is 0-based into dispensers, and an index outside the array throws.
    /// </summary>
    public DispenserParameterBlueprint BlueprintForIndex(int index)
    {
        return dispensers[index];
    }

    /// <summary>
    /// An unknown key returns null.
    /// </summary>
    public DispenserKeys GetDispenserKeys(string key)
    {
        return (DispenserKeys) dispenserKeyTable[key];
    }

}

[Serializable]
public class DispenserParameterBlueprint
{
    public short fillKey;
    public UpgradeString price;
    public UpgradeString restockRate;
    public UpgradeString capacity;
    public UpgradeString fillRate;
    public Vector3 particlePosition;
    public float discardCost;
    public float refillCost;
    public float patienceRefill;
    public Color bubbleColor;

    /// <summary>
    /// Each upgradable stat is read at its own level: price at qualityLevel, restockRate at
    /// restockRateLevel, fillRate at fillRateLevel, and capacity, as an int, at capacityLevel.
    /// fillKey, the costs, patienceRefill, particlePosition and bubbleColor are copied unchanged
    /// whatever the levels are.
    /// </summary>
    public DispenserParameters ParametersForLevelList(DispenserLevelList levelList)
    {
        return new DispenserParameters {
            fillKey = fillKey,
            price = price.GetFloatForLevel(levelList.qualityLevel),
            restockRate = restockRate.GetFloatForLevel(levelList.restockRateLevel),
            capacity = capacity.GetIntForLevel(levelList.capacityLevel),
            fillRate = fillRate.GetFloatForLevel(levelList.fillRateLevel),
            discardCost = discardCost,
            refillCost = refillCost,
            patienceRefill = patienceRefill,
            particlePosition = particlePosition,
            bubbleColor = bubbleColor
        };
    }

}

/// <summary>
/// Groups string keys under dispenserKey, which is the key that GetDispenserKeys looks them up by.
/// </summary>
[Serializable]
public class DispenserKeys
{
    public string dispenserKey;
    public string unlockKey;
    public string qualityLevelKey;
    public string capacityLevelKey;
    public string restockLevelKey;
    public string fillRateLevelKey;
}
