/*
 * Serializable in-app offer whose image defaults to an AssetLocation built from "ui/inapp" and an
 * empty string.
 */
using System;
using Lanretor.AssetLocation;

[Serializable]
public class OffersData
{
    public string productID;
    public int index;
    public string name;
    public AssetLocation image = new AssetLocation( "ui/inapp", string.Empty );
    public InAppType type;
    public int quantity;
    public float cost;
}
