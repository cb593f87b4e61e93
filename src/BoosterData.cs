/*
 * Serializable booster record filled by its constructor. BoosterDetail.BoosterData stores a
 * randomly rolled amount in its price field.
 */
using UnityEngine;

[System.Serializable]
public class BoosterData
{
    public string key;
    public int index;
    public Lanretor.AssetLocation.AssetLocation thumbnail;
    public float price;

    public BoosterData(string key, int index, Lanretor.AssetLocation.AssetLocation location, float price)
    {
        this.key = key;
        this.index = index;
        thumbnail = location;
        this.price = price;
    }
}
