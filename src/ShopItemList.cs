/*
 * Builds lookup tables for shop upgrade items and groups when the asset is enabled. Items are
 * indexed first because each group then resolves its descriptor and children by key from the item
 * table.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "ShopItemList", menuName = "ScriptableObjects/ShopItemList")]
public class ShopItemList : JSONScriptableObject
{
	public List<ShopUpgradeItemGroup> upgradeGroups;
	public Hashtable groupsTable;
	public List<ShopUpgradeItem> upgradeItems;
	public Hashtable itemsTable;

	private void OnEnable()
	{
		this.itemsTable = new Hashtable ();
		foreach (ShopUpgradeItem item in this.upgradeItems) {
			// Hashtable.Add throws on a repeated key, so item keys must be unique; the same holds
			// for group keys below.
			this.itemsTable.Add (item.key, item);
			item.Initialize ();
		}

		this.groupsTable = new Hashtable ();
		foreach (ShopUpgradeItemGroup group in this.upgradeGroups) {
			this.groupsTable.Add (group.key, group);
			group.children = new List<ShopUpgradeItem> ();

			// A key absent from the item table yields null here rather than an error.
			group.descriptor = (ShopUpgradeItem) this.itemsTable [group.descriptorKey];
			foreach (string key in group.childrenKeys) {
				group.AddChild ((ShopUpgradeItem) this.itemsTable [key]);
			}
		}
	}

	public ShopUpgradeItem ItemForKey(string key)
	{
		return (ShopUpgradeItem) this.itemsTable [key];
	}
	public ShopUpgradeItemGroup GroupForKey(string key)
	{
		return (ShopUpgradeItemGroup) this.groupsTable [key];
	}
}
