/*
 * Base for shop entries: reads the required "key" entry and throws KeyNotFoundException if it is
 * absent.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShopUpgradeBase
{
	public string key;
	
	public ShopUpgradeBase(Dictionary<string, object> dictionary)
	{
		key = (string)dictionary["key"];
	}
}
