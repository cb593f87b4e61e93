/*
 * Pre-spawns customer prefabs and pools them by key. As an IFrameLoad, AssetsToLoad must run
 * first: it caches the generator's recycler data and returns each preset's asset bundle name. Load
 * then instantiates up to ten copies per preset. AddPrefab groups instances into one
 * AssetSpineList per CustomerSpineItem key, created under recyclerRoot. GetObject and ReturnObject
 * take from and give back to those lists.
 */
using System.Collections;
using System.Collections.Generic;
using Lanretor.AssetLoader;
using UnityEngine;

[System.Serializable]
public class CustomerRecyclerData
{
    public int spawnCount;
    public CustomerPreset preset;

    public CustomerRecyclerData(CustomerPreset preset, int spawnCount)
    {
        this.preset = preset;
        this.spawnCount = spawnCount;
    }
}

public class CustomerSpineItem : MonoBehaviour
{
    public string key;
}

public class CustomerSpineRecycler : MonoBehaviour, IFrameLoad
{
    [SerializeField]
    CustomerGenerator generator;
    
    Hashtable table;

    [SerializeField]
    Transform recyclerRoot;

    List<CustomerRecyclerData> recyclerData;
    
    void Awake()
    {
        table = new Hashtable();
    }

    public List<string> AssetsToLoad()
    {
        recyclerData = generator.RecyclerData();
        var assets = new List<string>();
        foreach (var data in recyclerData)
        {
            assets.Add(data.preset.prefab.assetBundleName);
        }
        return assets;
    }

    public void Load()
    {
        foreach (var data in recyclerData)
        {
            // Spawn counts above ten are clamped, so a preset asking for 6 gets 6 and one asking
            // for 15 gets 10.
            var count = Mathf.Min(data.spawnCount, 10);
            for (var i = 0; i < count; i++)
            {
                var asset = AssetLoader.Instance.ObjectForKey<GameObject>(data.preset.prefab.assetName, typeof(GameObject));
                var instance = Instantiate(asset);
                AddPrefab(instance);
            }
        }
    }
    
    void AddPrefab(GameObject obj)
    {
        // Objects without a CustomerSpineItem are not pooled.
        var item = obj.GetComponent<CustomerSpineItem>();
        if (item != null)
        {
            if (table.ContainsKey(item.key))
            {
                var list = (AssetSpineList)table[item.key];
                list.Return(obj);
            }
            else
            {
                // The first instance of a key creates its pool object, named after the key and
                // parented under recyclerRoot.
                var rootObj = new GameObject(item.key, typeof(AssetSpineList));
                var list = rootObj.GetComponent<AssetSpineList>();
                list.transform.SetParent(recyclerRoot);
                list.key = item.key;
                list.transform.localScale = Vector3.one;
                table.Add(item.key, list);
                list.Return(obj);
            }
        }
    }
    
    public GameObject GetObject(string presetName)
    {
        // Lookup uses the CustomerSpineItem key the pool was created with; an unknown name returns
        // null.
        if (table.ContainsKey(presetName))
        {
            var list = (AssetSpineList)table[presetName];
            return list.Get();
        }
        return null;
    }

    public void ReturnObject(GameObject obj)
    {
        var item = obj.GetComponent<CustomerSpineItem>();
        if (item != null && table.ContainsKey(item.key))
        {
            var list = (AssetSpineList)table[item.key];
            list.Return(obj);
        }
    }
}
