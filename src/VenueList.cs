/*
 * Asset holding the venue array. Most getters read the current venue index from PlayerSaveData
 * and, for values that change by day, that venue's day count, then pass the call to the matching
 * VenueData.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "VenueList", menuName = "ScriptableObjects/VenueList")]
public class VenueList : JSONScriptableObject
{
    [SerializeField]
    private VenueData[] venueList;

    /// <summary>
    /// The index is not checked, so a value outside the array throws IndexOutOfRangeException.
    /// </summary>
    public VenueData GetVenueForIndex(int index)
    {
        return venueList[index];
    }

    /// <summary>
    /// Returns the serialized array itself, so changing its elements changes the asset's data.
    /// </summary>
    public VenueData[] GetVenueList()
    {
        return venueList;
    }

    public VenueData GetCurrentVenue()
    {
        return venueList[PlayerSaveData.Instance.GetCurrentVenue()];
    }

    /// <summary>
    /// special picks from the venue's special customer pool, otherwise from its regular pool.
    /// </summary>
    public string GetRandomCustomerForVenue(int index, bool special)
    {
        if (special)
        {
            return venueList[index].GetRandomSpecialCustomer();
        }
        else
        {
            return venueList[index].GetRandomCustomer();
        }
    }

    /// <summary>
    /// Uses only the current venue index, with no day count.
    /// </summary>
    public bool IsDrinkOrder()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        return venueList[venueIndex].IsDrinkOrder();
    }

    /// <summary>
    /// This getter and the ones below pass the save data's day count for the current venue, so
    /// their results can differ from day to day. A saved venue index outside the array throws.
    /// </summary>
    public int GetDayDurationOverride()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetDayDurationOverride(days);
    }

    public int GetOrdersPerCustomer()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetOrderCount(days);
    }

    public int GetComponentsPerOrder()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetComponentCount(days);
    }

    public int GetSnackComponentsPerOrder()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetSnackComponentCount(days);
    }

    public int GetMinComponents()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetMinComponentsForDay(days);
    }

    public int GetMaxComponents()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetMaxComponentsForDay(days);
    }

    public float GetArrivalRate()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetArrivalRateForDay(days);
    }

    public float GetAverageArrivalRate()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetAverageArrivalRate(days);
    }

    public int GetMaxCupLayers()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetMaxCupLayers(days);
    }

    public int GetCustomersPerArrival()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetCustomersPerArrival(days);
    }

    public BossOrder GetBossOrder()
    {
        int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
        int days = PlayerSaveData.Instance.GetDaysForCurrentVenue();
        return venueList[venueIndex].GetBossOrderForDay(days);
    }

}
