/*
 * Maps a 0-based venue index to that venue's name and its list of event drink fill values.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "EventOrderList", menuName = "ScriptableObjects/EventOrderList")]
public class EventOrderList : ScriptableObject
{
    public EventDrinkOrdersForVenue[] drinkOrderList;

    /// <summary>
    /// Direct array index, so venueIndex must be from 0 to drinkOrderList.Length - 1.
    /// </summary>
    public EventDrinkOrdersForVenue GetOrdersForVenue(int venueIndex)
    {
        return drinkOrderList[venueIndex];
    }
}

[Serializable]
public class EventDrinkOrdersForVenue
{
    public string venueName;
    public string[] fillValues;
}
