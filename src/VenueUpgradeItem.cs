/*
 * Serializable placement for one upgrade asset: its transform values and a draw order.
 */
using UnityEngine;

    [System.Serializable, ExecuteInEditMode]
    public class VenueUpgradeItem
    {
        public string assetName;
        public Vector3 position;        
        public Vector3 rotation;
        public Vector3 scale;
        public int drawOrder;
  }
