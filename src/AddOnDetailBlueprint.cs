/*
 * Describes add-ons as configured data with per-level values, and turns a blueprint into an
 * AddOnDetail for given upgrade levels. Detail reads price, restock and capacity levels from the
 * player save by the names in AddOnKeys, or takes them from an AddOnLevels argument, and looks
 * each value up through UpgradeString.GetFloatForLevel. When the game manager reports a special
 * drop found in the venue and an event asset bundle is named, the event thumbnail and fill sprites
 * replace the normal ones. The remaining classes name sprites inside asset bundles for bottles,
 * boxes, jars and fill states.
 */
using Lanretor.AssetLocation;
using UnityEngine;

[System.Serializable]
public class AddOnKeys
{
    public string unlockKey;
    public string priceLevelKey;
    public string restockLevelKey;
    public string capacityLevelKey;
}

[System.Serializable]
public class AddOnBottle : BundleLocation
{
    public string backSprite;
    public string capSprite;
}

[System.Serializable]
public class AddOnBox : BundleLocation
{
    public string[] positions;

    /// <summary>
    /// Indexes positions directly, so index must be between 0 and positions.Length - 1; an index
    /// out of range throws.
    /// </summary>
    public string GetBoxForIndex(int index)
    {
        return positions[index];
    }
}

[System.Serializable]
public class CondimentJar : BundleLocation
{
    public string jarSprite;
    public string coverSprite;
}

[System.Serializable]
public class AddOnDetailBlueprint
{
    public string key;
    public int index;
    public AddOnType type;
    public AddOnPlacement placement;
    public AssetLocation thumbnail;
    public AssetLocation eventThumbnail;
    public UpgradeString price;
    public UpgradeString patienceRefill;
    public UpgradeString restockTime;
    public UpgradeString capacity;
    /// <summary>
    /// discardCost and restockCost are flat values copied unchanged into every detail, unlike the
    /// four level-dependent fields above.
    /// </summary>
    public float discardCost;
    public float restockCost;
    public AddOnKeys keys;
    public AddOnFillMap fillSprites;
    public AddOnFillMap eventFillSprites;
    public AssetLocation containerDesign;
    public Vector2 rectOffset;
    public Vector2 rectSize;
    public Vector2 colliderOffset;
    public Vector2 colliderSize;
    public GameObject particlePrefab;

    public AddOnDetail Detail()
    {
        var detail = new AddOnDetail();
        // Each level is looked up by the key name stored in keys. The three lookups are
        // independent, so an add-on can have, for example, price level 2 and capacity level 0.
        var priceLevel = PlayerSaveData.Instance.LevelForKey(keys.priceLevelKey);
        var restockLevel = PlayerSaveData.Instance.LevelForKey(keys.restockLevelKey);
        var capacityLevel = PlayerSaveData.Instance.LevelForKey(keys.capacityLevelKey);
        detail.key = key;
        detail.index = index;
        // The event thumbnail is used only if a special drop is found and its bundle name is
        // non-empty; otherwise the normal thumbnail stands.
        if (Bribedex.Singleton<GameManager>.Instance.IsSpecialDropFoundInVenue() && eventThumbnail.assetBundleName != string.Empty)
        {
            detail.thumbnail = eventThumbnail;
        }
        else
        {
            detail.thumbnail = thumbnail;
        }
        detail.type = type;
        detail.placement = placement;
        detail.rectOffset = rectOffset;
        detail.rectSize = rectSize;
        detail.colliderOffset = colliderOffset;
        detail.colliderSize = colliderSize;
        // Argument order must match the AddOnParameters constructor: price, patience refill,
        // restock time, capacity, discard cost, restock cost.
        detail.parameters = new AddOnParameters(
            price.GetFloatForLevel(priceLevel),
            patienceRefill.GetFloatForLevel(priceLevel),
            restockTime.GetFloatForLevel(restockLevel),
            capacity.GetFloatForLevel(capacityLevel),
            discardCost,
            restockCost);
        if (Bribedex.Singleton<GameManager>.Instance.IsSpecialDropFoundInVenue() && eventFillSprites.assetBundleName != string.Empty)
        {
            detail.fillSprites = eventFillSprites;
        }
        else
        {
            detail.fillSprites = fillSprites;
        }
        detail.containerDesign = containerDesign;
        detail.particlePrefab = particlePrefab;
        return detail;
    }
    
    /// <summary>
    /// Takes levels explicitly instead of reading the save. Unlike the other overload, it leaves
    /// placement, collider and particle fields at their defaults.
    /// </summary>
    public AddOnDetail Detail(AddOnLevels levels)
    {
        var detail = new AddOnDetail();
        detail.key = key;
        detail.index = index;
        if (Bribedex.Singleton<GameManager>.Instance.IsSpecialDropFoundInVenue() && eventThumbnail.assetBundleName != string.Empty)
        {
            detail.thumbnail = eventThumbnail;
        }
        else
        {
            detail.thumbnail = thumbnail;
        }
        detail.type = type;
        detail.rectOffset = rectOffset;
        detail.rectSize = rectSize;
        detail.parameters = new AddOnParameters(
            price.GetFloatForLevel(levels.priceLevel),
            patienceRefill.GetFloatForLevel(levels.priceLevel),
            restockTime.GetFloatForLevel(levels.restockLevel),
            capacity.GetFloatForLevel(levels.capacityLevel),
            discardCost,
            restockCost);
        if (Bribedex.Singleton<GameManager>.Instance.IsSpecialDropFoundInVenue() && eventFillSprites.assetBundleName != string.Empty)
        {
            detail.fillSprites = eventFillSprites;
        }
        else
        {
            detail.fillSprites = fillSprites;
        }
        detail.containerDesign = containerDesign;
        return detail;
    }
}

[System.Serializable]
public class AddOnFillMap : BundleLocation
{
    public string full;
    public string half;
    public string nearempty;
    public string empty;

    /// <summary>
    /// Checks Full, Half and NearEmpty in turn; every other FillLevel value falls through to the
    /// empty sprite name.
    /// </summary>
    public string AssetnameForLevel(FillLevel level)
    {
        if (level == FillLevel.Full)
        {
            return full;
        }
        else if (level == FillLevel.Half)
        {
            return half;
        }
        else if (level == FillLevel.NearEmpty)
        {
            return nearempty;
        }
        else
        {
            return empty;
        }
    }
}
