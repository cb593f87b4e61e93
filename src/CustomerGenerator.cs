/*
 * Decides which customer appears next in the current venue. Awake reads the venue's race weights
 * and builds three key pools: unlocked guests, regular races and special races. It shuffles the
 * guest and special pools and records each preset with how many instances to pre-spawn, which
 * CustomerSpineRecycler reads through RecyclerData. RequestCustomerKey then hands out keys.
 * Specials and guests are consumed once each in shuffled order through their indices; otherwise a
 * race is drawn by weight, and one of its skins not already present is chosen at random.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CustomerGenerator : MonoBehaviour
{
    /// <summary>
    /// Caps on how many unlocked guest races stay loaded; venue index 5 uses
    /// MaxLoadedForMonstroCity instead of MaxLoaded.
    /// </summary>
    public static int MaxLoaded = 10;
    public static int MaxLoadedForMonstroCity = 3;
    public static int OrderCount = 30;

    public GuestList list;
    public List<string> unlocked;
    public int totalGuests;

    public List<CustomerKey> guestKeys;
    [SerializeField]
    int guestIndex;

    public List<CustomerKey> regularKeys;
    [SerializeField]
    int regularIndex;

    public List<CustomerKey> specialKeys;
    [SerializeField]
    int specialIndex;
    
    public float guestChance;

    public List<CustomerPreset> allPresets;

    public List<CustomerRecyclerData> presetsToLoad;

    int[] venueChances;

    [SerializeField]
    VenueList venueList;
    
    [SerializeField]
    CustomerMasterList masterList;

    VenueData currentVenueData;
    
    List<CustomerKey> workingList;

    void Awake()
    {
        currentVenueData = venueList.GetVenueForIndex(PlayerSaveData.Instance.GetCurrentVenue());
        // venueChances is built parallel to customerChance, so the index returned by the weighted
        // draw in RequestCustomerKey points straight back into customerChance.
        venueChances = new int[currentVenueData.customerChance.Length];
        for (var i = 0; i < venueChances.Length; i++)
        {
            venueChances[i] = currentVenueData.customerChance[i].chance;
        }
        workingList = new List<CustomerKey>();
        // These loaders read currentVenueData, so they must follow the lines above.
        LoadGuestKeys();
        LoadRegularKeys();
        LoadSpecialKeys();
        // Regular keys are left unshuffled since they are picked at random on each request, while
        // guest and special keys are consumed in list order.
        guestKeys.Shuffle();
        specialKeys.Shuffle();
        guestIndex = 0;
        regularIndex = 0;
        specialIndex = 0;
        // Pre-spawn counts per preset: six instances for each regular skin and one for each
        // special or guest skin.
        const int regularCount = 6;
        const int specialCount = 1;
        const int guestCount = 1;
        allPresets = new List<CustomerPreset>();
        presetsToLoad = new List<CustomerRecyclerData>();
        foreach (var regularKey in regularKeys)
        {
            var preset = masterList.GetCustomerPreset(regularKey.presetKey);
            allPresets.Add(preset);
            presetsToLoad.Add(new CustomerRecyclerData(preset, regularCount));
        }
        foreach (var specialKey in specialKeys)
        {
            var preset = masterList.GetCustomerPreset(specialKey.presetKey);
            allPresets.Add(preset);
            presetsToLoad.Add(new CustomerRecyclerData(preset, specialCount));
        }
        foreach (var guestKey in guestKeys)
        {
            var preset = masterList.GetCustomerPreset(guestKey.presetKey);
            allPresets.Add(preset);
            presetsToLoad.Add(new CustomerRecyclerData(preset, guestCount));
        }
    }

    /// <summary>
    /// Collects every key of the given race except excludedKey and returns one at random, or null
    /// when none qualify.
    /// </summary>
    public CustomerKey GetRandomSkinFromRace(string raceKey, List<CustomerKey> keys, CustomerKey excludedKey)
    {
        var eligibleKeys = new List<CustomerKey>();
        foreach (var key in keys)
        {
            if (key.raceKey == raceKey && excludedKey != key)
            {
                eligibleKeys.Add(key);
            }
        }
        if (eligibleKeys.Count == 0)
        {
            return null;
        }
        else
        {
            return eligibleKeys[Random.Range(0, eligibleKeys.Count)];
        }
    }

    public List<CustomerRecyclerData> RecyclerData()
    {
        return presetsToLoad;
    }

    public CustomerKey RequestCustomerKey(bool special, List<CustomerKey> existingKeys)
    {
        // Special keys are handed out at most once each. Once the pool is used up, a special
        // request falls through to the guest and regular paths.
        if (special && specialIndex < specialKeys.Count)
        {
            return specialKeys[specialIndex++];
        }
        // Float Random.Range includes both ends, so a roll below guestChance picks the next
        // shuffled guest, if any remain.
        var guestRoll = Random.Range(0.0f, 1.0f);
        if (guestRoll < guestChance && guestIndex < guestKeys.Count)
        {
            return guestKeys[guestIndex++];
        }
        workingList.Clear();
        var customerWeightIndex = Balance.WeightedRandomizer(venueChances);
        var raceKey = currentVenueData.customerChance[customerWeightIndex].key;
        foreach (var key in regularKeys)
        {
            // Skips keys already in existingKeys, so a skin listed there is not picked again. The
            // result is null when every skin of the drawn race is taken.
            if (key.raceKey == raceKey && !existingKeys.Contains(key))
            {
                workingList.Add(key);
            }
        }
        if (workingList.Count > 0)
        {
            return workingList[Random.Range(0, workingList.Count)];
        }
        else
        {
            return null;
        }
    }

    public GuestRarity RarityForKey(CustomerKey key)
    {
        // Returns the rarity of the first shop entry whose blueprintKey equals the key's race,
        // defaulting to Regular.
        foreach (var data in list.shopData)
        {
            if (key.raceKey == data.blueprintKey)
            {
                return data.guestRarity;
            }
        }
        return GuestRarity.Regular;
    }

    void LoadGuestKeys()
    {
        unlocked = new List<string>();
        guestKeys = new List<CustomerKey>();
        foreach (var key in list.keys)
        {
            var level = PlayerSaveData.Instance.GetGuestLevel(key);
            if (level > 0)
            {
                unlocked.Add(key);
            }
        }
        totalGuests = list.shopData.Count;
        // Computed before trimming, as the unlocked count over all shop guests, halved: 4 unlocked
        // of 10 gives 4 / 10 * 0.5 = 0.2.
        guestChance = unlocked.Count / (float)totalGuests * 0.5f;
        var maxGuests = PlayerSaveData.Instance.GetCurrentVenue() == 5 ? MaxLoadedForMonstroCity : MaxLoaded;
        // Drops random unlocked guests until at most maxGuests remain, so which races load can
        // differ from run to run.
        while (unlocked.Count > maxGuests)
        {
            unlocked.RemoveAt(UnityEngine.Random.Range(0, unlocked.Count));
        }
        foreach (var key in unlocked)
        {
            var data = list.GuestDataForKey(key);
            var skins = masterList.GetCustomerSkinsForRace(data.blueprintKey);
            foreach (var skin in skins)
            {
                guestKeys.Add(new CustomerKey(data.blueprintKey, skin.presetKey, skin.skinKey));
            }
        }
    }

    void LoadRegularKeys()
    {
        regularKeys = new List<CustomerKey>();
        var raceKeys = new List<string>();
        foreach (var chance in currentVenueData.customerChance)
        {
            // Keeps each race with a positive weight only once, even if the venue lists it more
            // than once.
            if (chance.chance > 0 && !raceKeys.Contains(chance.key))
            {
                raceKeys.Add(chance.key);
            }
        }
        foreach (var key in raceKeys)
        {
            var skins = masterList.GetCustomerSkinsForRace(key);
            foreach (var skin in skins)
            {
                regularKeys.Add(new CustomerKey(key, skin.presetKey, skin.skinKey));
            }
        }
    }

    void LoadSpecialKeys()
    {
        specialKeys = new List<CustomerKey>();
        var raceKeys = new List<string>();
        // Same selection as LoadRegularKeys, but over specialCustomerChance.
        foreach (var chance in currentVenueData.specialCustomerChance)
        {
            if (chance.chance > 0 && !raceKeys.Contains(chance.key))
            {
                raceKeys.Add(chance.key);
            }
        }
        foreach (var key in raceKeys)
        {
            var skins = masterList.GetCustomerSkinsForRace(key);
            foreach (var skin in skins)
            {
                specialKeys.Add(new CustomerKey(key, skin.presetKey, skin.skinKey));
            }
        }
    }
}
