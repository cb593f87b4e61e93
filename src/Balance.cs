using UnityEngine;
using System.Collections;
using TalnoRa.Constants;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using Bribedex;

public class Balance {

    // Time remaining when guest begins ordering
    public const float origMaxTime = 60;

    //Time spent on cleaning the drink
    public const float  cleaningTime = 0.5f;

    // Chance of drink order instead of booster
    public const float drinkOrderChance = 0.8f;
    public const float boosterOrderChance = 0.2f;

    // CUMULATIVE days need to be completed to unlock next venue
    public const int daysToUnlockNextVenue = 30;

    // Max patience drop from successful drink
    public const float maxPatienceToAdd = 10;

    // Max boost from boosters drop
    public const float maxBoosterPatience = 5;

    // Booster amounts
    public const int boosterAmountFull = 200;
    public const int boosterAmountHalf = 100;
    public const int boosterAmountNearEmpty = 10;

    // Guest max level
    public const int guestMaxLevel = 100;

    // Available avenues
    public const int availableVenues = 6;

    // Gatchapon Cost:
    private const int gatchaponCost = 5000;
    private const CurrencyType gatchaponType = CurrencyType.Coin;
    public static CurrencyCost Gatchacost(){
        return new CurrencyCost(gatchaponType, gatchaponCost);
    }

    // Gems added to purchase when guest is maxd
    public const int guestRepeatMaxLevelGems = 25;

	//Notifications
    public const int NOTIF_NEW_GOAL_ID = 1;
    public const int NOTIF_ALMOST_UP_ID = 2;

    #region Christmas
    public const bool SPECIAL_DROPS_EVENT = true;

    public const String EVENT_LOOT_START_KEY = "CHRISTMAS_LOOT_START";
    public const String EVENT_LOOT_PURCHASED_KEY = "CHRISTMAS_LOOT_PURCHASED";
    public const int EVENT_LOOT_DURATION_IN_DAYS = 3;

    public const String SPECIAL_DROPS_DROPPED_KEY = "CHRISTMAS_GIFT_DROPPED_KEY";
    public const String SPECIAL_DROPS_EARNED_KEY = "CHRISTMAS_GIFT_EARNED_KEY";
    public const String SPECIAL_DROPS_LOCATION_KEY = "CHRISTMAS_GIFT_LOCATION";
    public const String SPECIAL_DROPS_PREVIOUS_DAY_KEY = "PREVIOUS_DAY_GIFTS";

    #endregion

    #region Number of Days to Complete logic

    /// <summary>
    /// Picks an index with probability proportional to its weight; zero weights are skipped, and
    /// the array must be non-empty with a positive total. Example: {1,0,3} draws 0..3, where 0
    /// gives index 0 and 1..3 give index 2.
    /// </summary>
    public static int WeightedRandomizer(int[] weights) {
        int totalWeight = 0;
        foreach(int weight in weights) {
            totalWeight += weight;
        }
        // Range with int arguments excludes the maximum, so random lies in 0..totalWeight-1 and
        // each unit of weight maps to exactly one draw value.
        int random = UnityEngine.Random.Range(0, totalWeight);
        int i = 0;
        int currentWeight = weights[i];
        while (random >= 0) {
            // Moves past exhausted or zero weights. Running off the end falls back to the first
            // weight, but i is left at weights.Length.
            while (currentWeight == 0) {
                i++;
                if (i < weights.Length) {
                    currentWeight = weights[i];
                } else {
                    currentWeight = weights[0];
                    break;
                }
            }
            random -= 1;
            currentWeight -= 1;
        }
        return i;
    }


    /// <summary>
    /// Builds up to length values, each at most max, that add up to sum. If sum exceeds length*max,
    /// every value is max and the sum is not reached.
    /// </summary>
    public static int[] SequenceGenerator(int sum, int length, int max, bool allowZero = false) {
        List<int> results = new List<int>(new int[length]);
        int iter = 0;
        if(sum > length * max) {
            for(int i = 0; i < length; i++) {
                results[i] = max;
            }
            return results.ToArray();
        }
        // Without zeros, every slot starts at 1, so sum must be at least length. Otherwise sum
        // goes negative and the loop below is skipped.
        if(!allowZero) {
            for(int j = 0; j < length; j++) {
                results[j] += 1;
                sum -= 1;
            }
        }
        while(sum > 0) {
            // Each step randomly adds one to the current slot and randomly moves to the next one,
            // wrapping around. This spreads the total unevenly but never past max.
            if(results[iter] < max && UnityEngine.Random.Range(0f, 1f) < 0.5f) {
                results[iter] += 1;
                sum -= 1;
            }
            if(UnityEngine.Random.Range(0f, 1f) < 0.5f) { iter += 1; }
            if(iter == length) { iter = 0; }
        }
        // Zero entries are dropped, so with allowZero the result can be shorter than length.
        if(allowZero) {
            results.RemoveAll(i => i == 0);
        }
        return results.ToArray();
    }
    #endregion
    #region Utilities

    // Returns a random value from the list.
    public static string GetRandomValueFromList(List<string> list) {
        // The int overload of Range excludes the upper bound, so every index can be chosen. An
        // empty list makes the index invalid.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }
    
    // Implementation of the Knuth shuffle.
    // Shuffles an array randomly, eg. {1,2,3} becomes {3,1,2}

    public static int[] Shuffle(int[] array) {
        // Fisher–Yates: each position swaps with a random position at or after itself, so every
        // ordering is equally likely. The input array is changed in place and returned.
        for(int i = 0; i < array.Length; i++) {
            // first spot is at index i
            int temp = array[i];
            // get a random int between i and n
            int randomIndex = UnityEngine.Random.Range(i, array.Length);
            // replace the value at i by the random value at randomIndex
            array[i] = array[randomIndex];
            // replace the value at randomIndex by the value at index i
            array[randomIndex] = temp;
        }
        return array;
    }

    #endregion

    #region Coins Conversion

    // Abbreviates coin in the form: xxx, xxk, xm, depending on the maxDigits value. maxDigits must be greater than 0
    public static string AbbreviateCoins(int coins, int maxDigits = 3) {
        // The threshold is maxPatienceToAdd (10) to the power maxDigits, minus 1. Example:
        // maxDigits 3 abbreviates from 999 up, so 45000 becomes "45k". Integer division truncates,
        // so 1999 becomes "1k".
        bool shouldAbbreviate = coins >= Mathf.Pow(Balance.maxPatienceToAdd, maxDigits) - 1 && maxDigits > 0;
        if(shouldAbbreviate) {
            // The comparison is strict, so exactly 1000000 is shown as "1000k" and exactly 1000
            // falls through to plain digits.
            if(coins > 1000000) {
                return coins/1000000 + "m";
            } else if (coins > 1000) {
                return coins/1000 + "k";
            } else {
                return coins + string.Empty;
            }
        } else {
            return Constants.FormattedCoins(coins);
        }
    }

    #endregion

    #region Day Counting 

    public static bool conflictResolverAllowed = false;
    public static bool pendingConflictResolution = false;
    public static bool savefileJustConverted = false;
    public static bool saveLoaded;

    // Count the number of complete days
    public static int CountDaysCompleted() {
        int count = 0;
        // Only the first VENUES_UNLOCKED venues are summed, using keys VENUE0_DAYS, VENUE1_DAYS
        // and so on.
        int visits = PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED");

        for(int i = 0; i < visits; i++) {
            count += PlayerSaveData.Instance.LevelForKey("VENUE" + i + "_DAYS");
        }

        return count;
    }

    public static bool EventLootStarted() {
        // Event loot becomes available once more than 2 days in total have been completed across
        // all venues.
        return CountDaysCompleted() > 2;
    }
    #endregion

    #region Unzipping String

    /// <summary>
    /// Serializes entries as key=value joined by '|'. Float values are written in the invariant
    /// culture with an 'f' suffix so ConvertStringToHashtable can parse them back as floats. Keys
    /// or values containing '|' or '=' would break the round trip.
    /// </summary>
    public static string ConvertHashtableToString(Hashtable table) {
        string result = string.Empty;

        foreach(DictionaryEntry kvp in table) {
            if(kvp.Value.GetType() == typeof(float)) {
                result += kvp.Key + "=" + ((float)kvp.Value).ToString(CultureInfo.InvariantCulture) + "f|";
            }
            else {
                result += kvp.Key + "=" + kvp.Value + "|";
            }
        }
        // Removes the trailing '|' added after the last pair; an empty table gives an empty
        // string.
        if(result != string.Empty)
            result = result.Remove(result.Length-1);
        return result;
    }

    public static Hashtable ConvertStringToHashtable(string input, bool numeric) {
        Hashtable table = new Hashtable();
        if(input != null && input != string.Empty) {
            string[] splits = input.Split('|');
            foreach(string split in splits) {
                string[] keyValue = split.Split('=');
                // For duplicate keys, the first occurrence wins and later ones are ignored.
                if(!table.ContainsKey(keyValue[0])) {
                    if(numeric) {
                        // In numeric mode, the 'f' suffix written by ConvertHashtableToString
                        // selects a float; anything else must parse as Int32 or the call throws.
                        if(keyValue[1].EndsWith("f")) 
                            table.Add(keyValue[0], float.Parse(keyValue[1].Remove(keyValue[1].Length - 1), CultureInfo.InvariantCulture));

                        else
                            table.Add(keyValue[0], Int32.Parse(keyValue[1]));
                    }
                    else {
                        table.Add(keyValue[0], keyValue[1]);
                    }
                }   
            }
        }
        return table;
    }
    #endregion
    #region IAP
    public static string AddProductIdPrefix(string productId) {
        return "com.lanretor.talnora." + productId;
    }
    #endregion

    #region Dictionary
    public static Dictionary<string, string> ConvertHashtableToStringDictionary(Hashtable table) {
        return table.Cast<DictionaryEntry>().ToDictionary(kvp => kvp.Key.ToString(), kvp => kvp.Value.ToString());
    }
    public static Dictionary<string, int> ConvertHashtableToIntDictionary(Hashtable table) {
        return table.Cast<DictionaryEntry>().ToDictionary(kvp => kvp.Key.ToString(), kvp => Convert.ToInt32(kvp.Value));
    }
    public static Dictionary<string, float> ConvertHashtableToFloatDictionary(Hashtable table) {
        // Parses each value through its string form, so values must be text that float.Parse
        // accepts in the current culture.
        return table.Cast<DictionaryEntry>().ToDictionary(kvp => kvp.Key.ToString(), kvp => float.Parse(kvp.Value.ToString()));
    }
    #endregion
}
