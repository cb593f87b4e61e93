/*
 * Checks the weighted random draw of a guest list by sampling it many times from editor context
 * menus and grouping the drawn keys by rarity. Each run is a coroutine that draws one guest per
 * step and appends its key to a list stored under the rarity's string in a Hashtable. Print Values
 * then logs hits per rarity and per guest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class RandomGuestTester : MonoBehaviour {

	public GuestList list;

	public Hashtable rarityTable;

	void Awake()
	{
		rarityTable = new Hashtable ();
	}
	[ContextMenu ("Clear Values")]
	public void ClearValues()
	{
		if (rarityTable != null) {
			rarityTable.Clear ();
		}
		rarityTable = new Hashtable();
	}

	[ContextMenu ("Random 1000 Test")]
	public void RandomTest1000()
	{
		this.StartCoroutine (Run (1000));
	}

	[ContextMenu ("Random 100 Test")]
	public void RandomTest100()
	{
		this.StartCoroutine (Run (100));
	}

	[ContextMenu ("Random 10 Test")]
	public void RandomTest10()
	{
		this.StartCoroutine (Run (10));	
	}

	/// <summary>
	/// Counts down from the requested number of draws; count is unsigned, so Run(0) makes no draws
	/// and only logs completion.
	/// </summary>
	public IEnumerator Run(uint count = 1)
	{
		uint total = count;
		while (count > 0) {
			this.TestRandom ();
			count -= 1;
			// Pauses a frame whenever the remaining count is a multiple of 100: 1000 draws pause
			// at 900, 800 and so on down to 0. The logged figure is the fraction still remaining.
			if (count % 100 == 0) {
				Debug.Log ("PRINTING: " + (float)count / (float)(total) + "%");
				yield return null;
			}
		}

		Debug.Log ("TESTING: " + total + " COMPLETE");
	}

	public void TestRandom()
	{
		GuestShopData result = list.RandomWeightedData();
		AddToTable (rarityTable, result.guestRarity.ToString (), result.key);
	}

	private void AddToTable(Hashtable table, string key, string value)
	{
		// The Hashtable indexer returns null for an absent key, which is how a new rarity gets its
		// list created.
		List<string> arry = (List<string>) table [key];
		if (arry == null) {
			arry = new List<string> ();
			table [key] = arry;
		}
		arry.Add (value);
	}

	[ContextMenu ("Print Values")]
	private void PrintDetails()
	{
		if (rarityTable != null) {
			int total = 0;
			string str = "RARITY RESULTS\n";
			foreach (string key in (ICollection) rarityTable.Keys) {
				List<string> a = (List<string>) rarityTable [key];
				str += key + ":" + a.Count + "\n";
				total += a.Count;
			}
			Debug.Log (str);

			string str2 = "ITEM RARITY RESULTS\n";
			foreach (GuestShopData item in list.shopData) {
				int ctr = 0; 
				List<string> arr = (List<string>) rarityTable[item.guestRarity.ToString ()];
				if (arr != null) {
					foreach (string val in arr) {
						if (val == item.key) {
							ctr += 1;
						}
					}
					// The ratio is taken against the draws over all rarities, so a guest drawn 50
					// times in 1000 draws shows 0.05.
					str2 += item.guestRarity.ToString () + " > " + item.key + ":" + ctr + " RATIO: " + (float)ctr / (float)total + "\n"; 
				}
			}
			Debug.Log (str2);
		}
		else {
			Debug.Log ("NO RARITY RESULT FOUND");
		}
	}
}
