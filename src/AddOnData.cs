/*
 * Holds one add-on's priced values as a serializable record. The constructor copies each argument
 * into its field and leaves particleEffect unset for the caller to assign afterwards.
 */
using UnityEngine;

[System.Serializable]
public class AddOnData
{
    public float price;
    public float patienceRefill;
    public float discardCost;
    
    public int index;
    public string key;
    public AddOnType type;
    public AddOnPlacement placement;

    public GameObject particleEffect;

    public AddOnData(string key, int index, AddOnType type, AddOnPlacement placement, float price, float patienceRefill, float discardCost)
    {
        this.key = key;
        this.index = index;
        this.price = price;
        this.patienceRefill = patienceRefill;
        this.discardCost = discardCost;
        this.type = type;
        this.placement = placement;
    }
}
