/*
 * Rebuilds a ShopItemList from a JSON text asset in the editor. Each entry of "definitions"
 * becomes a ShopUpgradeItem, and each entry of "items" becomes a ShopUpgradeItemGroup whose child
 * keys come from its "children" list. Process is the entry point, and both lists on itemList are
 * replaced rather than merged.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;

// GOAL: Go from my original json format to the request in items
// From Request

[ExecuteInEditMode]
public class ConvertToJSON : MonoBehaviour
{
    public ShopItemList itemList;
    public TextAsset jsonAsset;

    public void Process()
    {
        Debug.Log("PROCESS");
        LoadJSON();
    }

    public void LoadJSON()
    {
        Dictionary<string, object> result = Json.Deserialize(jsonAsset.text) as Dictionary<string, object>;
        List<object> definitions = result["definitions"] as List<object>;
        List<object> items = result["items"] as List<object>;

        itemList.upgradeItems = new List<ShopUpgradeItem>();
        itemList.upgradeGroups = new List<ShopUpgradeItemGroup>();

        foreach(Dictionary<string, object> data in definitions)
        {
            ShopUpgradeItem item = new ShopUpgradeItem(data);
            itemList.upgradeItems.Add(item);
        }

        foreach(Dictionary<string, object> data in items)
        {
            ShopUpgradeItemGroup itemGroup = new ShopUpgradeItemGroup(data);
            itemGroup.childrenKeys = new List<string>();
            itemList.upgradeGroups.Add(itemGroup);    
            itemGroup.descriptorKey = itemGroup.key;    
            // Every item needs a "children" list of strings; otherwise the lookup or a cast
            // throws.
            List<object> children = (List<object>)data["children"];
            foreach(object key in children)
            {
                string stringKey = (string)key;
                itemGroup.childrenKeys.Add(stringKey); 
            }
        }
    }
}
