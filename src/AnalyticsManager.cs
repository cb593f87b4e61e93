/*
 * Sends player and purchase data to Unity Analytics as custom events. It does this through static
 * methods, so callers need no reference to the singleton instance. Purchase reporting reads
 * counters from PlayerSaveData and writes a first-purchase flag back to it, so a player's first
 * purchase also sends extra one-time events. Awake keeps only the registered singleton and
 * destroys any duplicate object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : Bribedex.Singleton<AnalyticsManager>
{
    private void Awake()
    {
        // When no instance is registered yet, nothing runs here, so neither Initialize nor Destroy
        // is called.
        if (Bribedex.Singleton<AnalyticsManager>.Instance != null)
        {
            if (Bribedex.Singleton<AnalyticsManager>.Instance == this)
            {
                Initialize();
            }
            else
                Destroy(gameObject);
        }
    }

    private void Initialize()
    {
       
    }

    #region General Accessors

    public static void SetGender(object obj)
    {
        string selectedOption = obj.ToString();
        // The match is exact and case-sensitive, so "Male" or any other string falls through to
        // Unknown; obj must not be null because ToString is called on it.
        if (selectedOption == "male")
        {
            Analytics.SetUserGender(Gender.Male);
        }
        else if (selectedOption == "female")
        {
            Analytics.SetUserGender(Gender.Female);
        }
        else
        {
            Analytics.SetUserGender(Gender.Unknown);
        }
    }

    public static void SetAge(string age)
    {
    }

    #endregion

    #region Revenue

    public static void DidPurchase(string productID)
    {
        // A saved FIRST_PURCHASE value of zero or less marks a player who has not bought before;
        // setting it to 1 first makes the one-time events fire once per save.
        if (PlayerSaveData.Instance.LevelForKey("FIRST_PURCHASE") <= 0)
        {
            PlayerSaveData.Instance.SetKeyValue("FIRST_PURCHASE", 1);
            Analytics.CustomEvent("FirstInappPurchase", new Dictionary<string, object>
            {
                { "productID", productID }
            });
            Analytics.CustomEvent("FirstInappPurchaseProgress", CurrentProgress(productID));
            Analytics.CustomEvent("PayingUser", new Dictionary<string, object>());
        }
        Analytics.CustomEvent("InappPurchase", new Dictionary<string, object>
        {
            { "key", productID }
        });
        Analytics.CustomEvent("InappPurchaseProgress", CurrentProgress(productID));
    }

    public static Dictionary<string, object> CurrentProgress(string productID)
    {
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        dictionary.Add("productID", productID);
        int venueLevel = PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED");
        int totalDays = 0;
        // Adds one VENUEn_DAYS entry per unlocked venue and sums them; with VENUES_UNLOCKED 2 and
        // day counts 3 and 5 the result holds VENUE0_DAYS 3, VENUE1_DAYS 5 and TOTAL_DAYS 8, and
        // with zero venues only productID and TOTAL_DAYS 0.
        for (int i = 0; i < venueLevel; i++)
        {
            int levelForVenue = PlayerSaveData.Instance.LevelForKey("VENUE" + i + "_DAYS");
            totalDays += levelForVenue;
            dictionary.Add("VENUE" + i + "_DAYS", levelForVenue);
        }
        dictionary.Add("TOTAL_DAYS", totalDays);
        return dictionary;
    }
    #endregion

    #region Gameplay
    public static void ReportSavefileOverflow(string tableName, int value)
    {
        // The table name itself becomes the parameter key, with the overflowing value as its
        // value.
        Analytics.CustomEvent("SavefileOverflow", new Dictionary<string, object>
        {
            { tableName, value }
        });
    }
    #endregion
}
