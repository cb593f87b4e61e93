/*
 * Serializable holder of the shownItems table, reached through PlayerManager;
 * PlayerData.ChangePlayerData replaces it from save data.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ShopDisplayData
{
	public Hashtable shownItems;

	public ShopDisplayData ()
	{
		shownItems = new Hashtable ();
	}

	public static ShopDisplayData Instance { get { return PlayerManager.Instance.ShopDisplayData; } }
}
