/*
 * Serializable records of promotion history: a set groups items and tracks which item it last
 * showed, while each item keeps its own purchase and display dates.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;


[Serializable]
public class PromoItemData
{
    public string productID;
    public List<string> purchaseDates = new List<string>();
    public string lastShownDate;
}
[Serializable]
public class PromoSetData
{
    public string setID;
    public List<PromoItemData> items = new List<PromoItemData>();
    public string lastShownDate;
    public int lastShownItemIndex;
    public List<string> purchaseDates = new List<string>();
}
