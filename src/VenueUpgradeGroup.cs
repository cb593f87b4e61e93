/*
 * Serializable bundle location, also run in edit mode, that groups venue upgrade items under one
 * upgrade key.
 */
using Lanretor.AssetLocation;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class VenueUpgradeGroup : BundleLocation
{
    #region fields

    public string upgradeKey;
    
    public List<VenueUpgradeItem> items;

    #endregion

    #region constructors

    public VenueUpgradeGroup()
    {
        // Created here so AddItem can append without a null check.
        items = new List<VenueUpgradeItem>();
    }

    #endregion

    #region public methods

    public void AddItem(VenueUpgradeItem item)
    {
        // Appends in call order; duplicates are kept.
        items.Add(item);
    }
    #endregion
}
