/*
 * Describes an add-on resolved for the current upgrade levels, as built by AddOnDetailBlueprint.
 * Data turns it into an AddOnData snapshot, and AssetForLevel maps a fill level to a sprite name.
 * AddOnParameters bundles the per-level numbers that Data reads.
 */
using Lanretor.AssetLocation;
using Lanretor.AssetLoader;
using UnityEngine;

[System.Serializable]
public class AddOnDetail
{
    public string key;
    public int index;
    public AddOnType type;
    public AddOnPlacement placement;
    public AssetLocation thumbnail;
    public AddOnParameters parameters;
    public AddOnFillMap fillSprites;
    public AssetLocation containerDesign;
    public Vector2 rectOffset;
    public Vector2 rectSize;
    public Vector2 colliderOffset;
    public Vector2 colliderSize;
    public GameObject particlePrefab;

    public AddOnData CurrentData()
    {
        return null;
    }
    
    /// <summary>
    /// Copies key, index, type, placement and three of the six parameter values into a new
    /// AddOnData, then attaches the particle prefab. Restock time, capacity and restock cost are
    /// not carried over.
    /// </summary>
    public AddOnData Data()
    {
        Sprite thumb = AssetLoader.Instance.ObjectForKey<Sprite>(thumbnail.assetBundleName, typeof(Sprite));
        var price = parameters.price;
        var patienceRefill = parameters.patienceRefill;
        var discardCost = parameters.discardCost;
        var data = new AddOnData(key, index, type, placement, price, patienceRefill, discardCost);
        data.particleEffect = particlePrefab;
        return data;
    }

    /// <summary>
    /// Delegates to fillSprites, so any level other than Full, Half or NearEmpty yields the empty
    /// sprite name.
    /// </summary>
    public string AssetForLevel(FillLevel level)
    {
        return fillSprites.AssetnameForLevel(level);
    }
}

[System.Serializable]
public class AddOnParameters
{
    public float price;
    public float patienceRefill;
    public float restockTime;
    public float capacity;
    public float discardCost;
    public float restockCost;
    public AddOnParameters(float price, float patienceRefill, float restockTime, float capacity, float discardCost, float restockCost)
    {
        this.price = price;
        this.patienceRefill = patienceRefill;
        this.restockTime = restockTime;
        this.capacity = capacity;
        this.discardCost = discardCost;
        this.restockCost = restockCost;
    }
}
