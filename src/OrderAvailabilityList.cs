/*
 * Per-venue order ingredients plus a lookup from unlock keys to item keys. OnEnable builds the
 * lookup table from the serialized sets. UnlockedItemKeys combines that table with the player's
 * save levels.
 */
using UnityEngine;
using System.Collections;
using Lanretor;

[System.Serializable]
public class OrderAvailabilityData {
	public string venueName;
	public string[] dispenserKeys;
	public int maxFillOnCup;
	public string[] snackKeys;
	public string[] condimentKeys;
	public string[] garnishKeys;
	public string[] gemKeys;
	public string[] runeKeys;
	public string[] toolKeys;
	public string[] othersKeys;
}

[CreateAssetMenu(fileName = "OrderAvailabilityList", menuName = "ScriptableObjects/OrderAvailabilityList")]
public class OrderAvailabilityList : ScriptableObject {

	[SerializeField]
	private OrderAvailabilityData[] orderAvailabilityList;
	[SerializeField]
	private ItemKeySet[] itemKeySets;
	private Hashtable itemKeyTable;

	/// <summary>
	/// Hashtable.Add throws on a duplicate unlockKey, so each ItemKeySet needs a distinct unlock
	/// key.
	/// </summary>
	void OnEnable() {
		itemKeyTable = new Hashtable ();
		foreach (ItemKeySet thisSet in itemKeySets) {
			itemKeyTable.Add (thisSet.unlockKey, thisSet.itemKey);
		}
	}

	/// <summary>
	/// Indexed by venue position in the serialized array, with no bounds check.
	/// </summary>
	public OrderAvailabilityData GetAvailableItems(int venueIndex) {
		return orderAvailabilityList [venueIndex];
	}

	/// <summary>
	/// An unknown unlock key yields null, because the Hashtable indexer returns null for a missing
	/// key.
	/// </summary>
	public string GetItemKey(string unlockKey) {
		return (string)itemKeyTable [unlockKey];
	}

	/// <summary>
	/// One entry per slot: the item key of the i-th unlock key once the player owns it, or null.
	/// </summary>
	public string[] UnlockedItemKeys(string[] unlockKeys, int slots) {
		string[] keys = new string[slots];
		// Stops at whichever is shorter, so with slots 3 and two unlock keys, entry 2 stays null.
		for (int i = 0; i < slots && i < unlockKeys.Length; i++) {
			// Empty entries are skipped, and a key counts as owned only when its saved level is
			// above 0.
			if (unlockKeys[i] != string.Empty && PlayerSaveData.Instance.LevelForKey(unlockKeys[i]) > 0) {
				keys[i] = GetItemKey(unlockKeys[i]);
			}
		}
		return keys;
	}

}
