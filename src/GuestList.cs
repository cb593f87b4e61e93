using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// A collection of all available guest types within the game
/// </summary>
[CreateAssetMenu(fileName = "GuestList", menuName = "ScriptableObjects/GuestList")]
public class GuestList: JSONScriptableObject
{
    /// <summary>
    /// List of all the shop data for all the possible guest selections
    /// </summary>
    public List<GuestShopData> shopData;

    /// <summary>
    /// Hashtable listing all the guests and their keys
    /// </summary>
    Hashtable guestListTable;

    /// <summary>
    /// List of all the keys of all guests in the game
    /// useful for gathering all available guests
    /// </summary>
    public List<string> keys;

    /// <summary>
    /// Hashtable that splits guests by rarity
    /// </summary>
    Hashtable guestRarityTable;

    public GuestPriceTiers priceTiers;

    public RarityDecider decider;

    /// <summary>
    /// Finds the index of the matching guest by key
    /// </summary>
    /// <param name="guestKey">our guest key for the guest type</param>
    public int IndexOfGuest (string guestKey)
    {
        // An unknown key gives -1 rather than an exception.
        if (guestListTable.ContainsKey(guestKey))
        {
            GuestShopData data = (GuestShopData)guestListTable[guestKey];
            // GuestShopData has no Equals override, so IndexOf finds this exact instance in
            // shopData.
            return shopData.IndexOf(data);
        }

        return -1;
    }

    void OnEnable ()
    {
        // The tables are rebuilt from shopData whenever the asset is enabled, so lookups reflect
        // its contents at that moment.
        guestListTable = new Hashtable ();
        guestRarityTable = new Hashtable();

        keys = new List<string>();

        foreach(GuestShopData data in shopData)
        {
            // The resolved tier is cached on each entry here and is hidden from the inspector.
            data.guestPriceTier = priceTiers.PriceTierForKey(data.priceTier);
            // Hashtable.Add throws ArgumentException on a repeated key, so every guest key in
            // shopData must be unique.
            guestListTable.Add(data.key, data);
            // The Hashtable indexer gives null for an unseen rarity, so the first guest of a
            // rarity creates its list.
            List<GuestShopData> guestRarityList = (List<GuestShopData>)guestRarityTable[data.guestRarity];
            if(guestRarityList == null)
            {
                guestRarityList = new List<GuestShopData>();
                guestRarityTable[data.guestRarity] = guestRarityList;
            }
            guestRarityList.Add(data);

            keys.Add(data.key);
        }

        // The decider is initialized only after the tables are filled.
        decider.Initialize();
    }

    /// <summary>
    /// Gets the shop data for the guest
    /// </summary>
    /// <param name="key">The guest's key as it exists in the shop data table</param>
    /// <returns>the shop data for the guest</returns>
    public GuestShopData GuestDataForKey (string key)
    {
        // Returns null for an unknown key instead of throwing.
        GuestShopData data = (GuestShopData)guestListTable[key];

        return data;
    }

    /// <summary>
    /// Gets random data for a particular guest rarity
    /// </summary>
    /// <param name="rarity">Rarity of a particular guest</param>
    public GuestShopData RandomDataForRarity (GuestRarity rarity)
    {
        // Every rarity asked for must have at least one guest, or the list is null and Count
        // throws.
        List<GuestShopData> guestRarityList = (List<GuestShopData>)guestRarityTable[rarity];
        // The integer Range excludes its maximum: with 4 guests it returns 0 to 3.
        int randomGuest = UnityEngine.Random.Range (0, guestRarityList.Count);
        return guestRarityList[randomGuest];
    }

    /// <summary>
    /// Picks a random guest based upon customer rarity weighting
    /// </summary>
    /// <returns>a random guest of the picked rarity</returns>
    public GuestShopData RandomWeightedData ()
    {
        // The rarity the decider picks must have guests in shopData for the lookup below to
        // succeed.
        GuestRarity rarityPick = decider.RandomRarity();
        return RandomDataForRarity(rarityPick);
    }
}

/// <summary>
/// Value class that represents a data point for the shop data
/// </summary>
[System.Serializable]
public class GuestShopData
{
    [Tooltip("the shop key of the Guest Shop data")]
    public string key;
    [Tooltip("the name of the Guest")]
    public string nameKey;
    [Tooltip("the blueprint key of the Guest")]
    public string blueprintKey;
    [Tooltip("the description key of the Guest")]
    public string descriptionKey;
    public Vector3 thumbScale = new Vector3 (1, 1, 1);
    public Vector3 skeletonScale = new Vector3 (0.75f, 0.75f, 0.75f);
    public string defaultSkin = "default";
    public Lanretor.AssetLocation.AssetLocation thumbLocation;
    public Lanretor.AssetLocation.AssetLocation skelDataLocation;

    public PriceTier priceTier;
    [HideInInspector]
    public GuestPriceTier guestPriceTier;
    public GuestRarity guestRarity = GuestRarity.Common;
    public bool canBeBought = true;
    public bool showOnlyIfBought = false;
    public PaymentBonus bonus;

    public float GetPaymentValueLevel (int level)
    {
        return bonus.GetBonusForLevel(level);
    }
}
