/*
 * Saves each direct child's name and world position into a shared asset list, and ties each
 * child's depth to its height.
 */
using UnityEngine;

public class MapSpriteHelper : MonoBehaviour {
    public MapAssetList mapAssets;
    public void SaveAssets()
    {
        foreach (Transform item in this.transform)
        {
            Vector3 pos = item.transform.position;
            MapSpriteInstance assetInstance = new MapSpriteInstance();
            assetInstance.key = item.gameObject.name;
            assetInstance.position = pos;
            // Appends without clearing, so calling this twice stores every child twice.
            mapAssets.instances.Add(assetInstance);
        }
            
    }

    void OnValidate() {
        foreach (Transform item in this.transform)
        {
            Vector3 pos = item.transform.position;
            // Depth follows height: y = 5 gives z = 0.5.
            pos.z = pos.y * 0.1f;
            item.transform.position = pos;
        }
    }
}
