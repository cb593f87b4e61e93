/*
 * Computes the easter-egg drop chance as a base chance chosen by the number of eggs already
 * earned, scaled by a multiplier for the guest's rarity. The multipliers come from a rarity-keyed
 * table built on enable.
 */
using System;
using System.Collections;
using UnityEngine;

[CreateAssetMenu(fileName = "EventDropChanceList", menuName = "ScriptableObjects/EventDropChanceList")]
public class EventDropChanceList : ScriptableObject
{
    /// <summary>
    /// Indexed by eggs earned, so entry 0 is the chance before any egg has dropped.
    /// </summary>
    public float[] easterEggDropChance;

    public GuestDropBonus[] easterEggGuestBonus;

    private Hashtable easterEggGuestBonusTable;

    private void OnEnable()
    {
        easterEggGuestBonusTable = new Hashtable();
        foreach (GuestDropBonus bonus in easterEggGuestBonus)
        {
            // The multiplier is boxed as a float; each rarity may appear only once, or
            // Hashtable.Add throws.
            easterEggGuestBonusTable.Add(bonus.guestRarity, bonus.multiplier);
        }
    }

    /// <summary>
    /// For example, with easterEggDropChance [0.5, 0.3, 0.2], eggsEarned 2 and a multiplier of 1.5,
    /// the result is 0.2 × 1.5 = 0.3. eggsEarned must be below the array length, and the rarity
    /// must have an entry so that the unboxing cast succeeds.
    /// </summary>
    public float GetEasterEggDropChance(int eggsEarned, GuestRarity rarity)
    {
        Debug.Log("CHANCE: " + easterEggDropChance[eggsEarned] * (float)easterEggGuestBonusTable[rarity]);
        return easterEggDropChance[eggsEarned] * (float)easterEggGuestBonusTable[rarity];
    }
}

[Serializable]
public class GuestDropBonus
{
    public GuestRarity guestRarity;
    public float multiplier;
}
