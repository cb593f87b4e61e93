using System;
using Lanretor.AssetLocation;

[Serializable]
public class InAppData
{
    public string productID;
    public string saleProductID = string.Empty;
    public string name;
    public AssetLocation image;
    public InAppType type;
    public InAppItemType itemType;
    public InAppBadgeType badgeType;
    public int quantity;
    public float cost;
    public bool onSale;
    public float saleCost;
    /// <summary>
    /// Any text here marks the item as free.
    /// </summary>
    public string priceString = string.Empty;
}
