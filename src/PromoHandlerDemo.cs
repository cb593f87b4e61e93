using UnityEngine;
using System;
using System.Collections.Generic;
using Lanretor.Util;
using Lanretor.PlayFab;

public class PromoHandlerDemo : BaseBehaviour, IPlayFabPromoDelegate
{

	public List<PromoSetData> promoData = new List<PromoSetData>();

	private PlayFabPromoManager _promoManager;

	// Use this for initialization
	void Start ()
	{
		_promoManager = PlayFabPromoManager.Instance;
		_promoManager.Delegate = this;
	}

	public void GetPromoItems()
	{
		// The second callback handles fetch errors, which are only logged.
		_promoManager.FetchPromoItems((PlayFabPromoManager m, DateTime time, List<PlayFabPromoItemSet> promoSets) => {
			this.IngestPromoSets(time, promoSets);
		},(PlayFabPromoManager m, string error) => {
			print ("HELLO ERROR! "+error);
		});
	}

	/// <summary>
	/// Merges fetched sets into promoData by setID. Items no longer active are kept with their old
	/// date. Dates are stored with ToString in the current culture, and the period checks below
	/// parse them back with that culture.
	/// </summary>
	private void IngestPromoSets(DateTime currentTime, List<PlayFabPromoItemSet> promoSets)
	{
		// Debug amount of sets
		if(promoSets.Count < 1)
		{
			this.Print ("No active promo sets found");
		}

		// Iterate over sets
		foreach(var set in promoSets)
		{
			// Debug current promo set we're checking
			this.Print ("Checking active promo set: " + set.setID);
			this.Print ("The last shown index: " + set.lastShownIndex);

			// Debug active items for this promo set
			if(set.activeItems.Count < 1)
			{
				this.Print ("No active items in promo set: " + set.setID);
			}
			foreach(var setItem in set.activeItems)
			{
				this.Print("set: " + set.setID + " active item: " + setItem);
			}

			// Check to see if we've stored this promo set before
			bool promoSetExists = false;
			foreach(var set2 in promoData)
			{
				if(set2.setID.Equals(set.setID))
				{
					promoSetExists = true;
					// Update core promo set data
					set2.lastShownDate = currentTime.ToString();
					set2.lastShownItemIndex = set.lastShownIndex;

					// Check for new active items
					foreach(var setItem in set.activeItems)
					{
						bool itemExists = false;
						foreach(var item in set2.items)
						{
							// No break here: every stored item with this productID gets the new
							// date.
							if(item.productID.Equals(setItem))
							{
								itemExists = true;
								item.lastShownDate = currentTime.ToString();
							}
						}

						// Add new promo item if not found
						if(!itemExists)
						{
							PromoItemData newItem = new PromoItemData();

							newItem.productID = setItem;
							newItem.lastShownDate = currentTime.ToString();

							set2.items.Add(newItem);
						}
					}
				}
			}

			// Add new promo set if not found
			if(!promoSetExists)
			{
				// Create new promo set
				PromoSetData newPromoSetData = new PromoSetData();
				newPromoSetData.setID = set.setID;
				newPromoSetData.lastShownDate = currentTime.ToString();
				newPromoSetData.lastShownItemIndex = set.lastShownIndex;
				// Added before its items are filled in. The list holds the same object, so the
				// items added next are still seen.
				promoData.Add(newPromoSetData);

				// Add active items to new promo set
				foreach(var setItem in set.activeItems)
				{
					PromoItemData promoItemData = new PromoItemData();
					promoItemData.productID = setItem;
					promoItemData.lastShownDate = currentTime.ToString();
					newPromoSetData.items.Add(promoItemData);
				}
			}
		}
	}

	/// <summary>
	/// An unknown setID records nothing. A known set records the sale even if productID is not
	/// among its items.
	/// </summary>
	public void PurchasePromoItem(string setID, string productID, DateTime purchaseDate)
	{
		// Locate promo set we purchased
		foreach(var set in promoData)
		{
			if(set.setID.Equals(setID))
			{
				// Add sale timestamp
				set.purchaseDates.Add(purchaseDate.ToString());

				// Find stored item we purchased
				foreach(var item in set.items)
				{
					if(item.productID.Equals(productID))
					{
						// Add sale timestamp
						item.purchaseDates.Add(purchaseDate.ToString());
						break;
					}
				}
				// Exit loop
				break;
			}
		}
	}

	public int TimesPurchasedLifetime(string setID)
	{
		// Locate promo set we purchased
		foreach(var set in promoData)
		{
			if(set.setID.Equals(setID))
			{
				return set.purchaseDates.Count;
			}
		}
		return 0;
	}

	/// <summary>
	/// Both bounds are inclusive. Returns 0 both for an unknown set and for a set with no sales in
	/// range.
	/// </summary>
	public int TimesPurchasedWithinTimePeriod(string setID, DateTime startDate, DateTime endDate)
	{
		this.Print("Checking if set: " + setID + " was bought within: " + startDate + " to " + endDate);

		// Locate promo set we purchased
		foreach(var set in promoData)
		{
			if(set.setID.Equals(setID))
			{
				int valid = 0;

				// Iterate over all purchase dates stored for this set
				var purchaseDate = DateTime.Now;
				foreach(var saleDateStr in set.purchaseDates)
				{
					// Parses with the current culture, so a string written under a different
					// culture can throw FormatException.
					purchaseDate = System.DateTime.Parse(saleDateStr);
					this.Print("Parsed: " + purchaseDate);

					if(purchaseDate >= startDate && purchaseDate <= endDate)
					{
						valid += 1;
					}
				}

				this.Print("Times purchased: " + valid);

				return valid;
			}
		}
		return 0;
	}

	public int GetLastActiveItemIndex(string setID)
	{
		// Locate promo set we purchased
		foreach(var set in promoData)
		{
			if(set.setID.Equals(setID))
			{
				return set.lastShownItemIndex;
			}
		}
		// -1 means no stored set has this setID.
		return -1;
	}

	/// <summary>
	/// Determines if a given set ID has an item that is active between the start/end dates
	/// </summary>
	/// <returns>The product IDs of the set's items last shown between the start/end dates.</returns>
	/// <param name="setID">Set I.</param>
	/// <param name="startDate">Start date.</param>
	/// <param name="endDate">End date.</param>
	public List<string> GetActivePromoItems(string setID, DateTime startDate, DateTime endDate)
	{
		this.Print("Checking period: " + startDate + " to " + endDate);

		// Locate promo set
		foreach(var set in promoData)
		{
			if(set.setID.Equals(setID))
			{
				var productList = new List<string>();

				foreach(var item in set.items)
				{
					var date = System.DateTime.Parse(item.lastShownDate);
					this.Print("item date: " + date + " item: " + item.productID);
					if(date >= startDate && date <= endDate)
					{
						this.Print ("active: " + item.productID);
						productList.Add(item.productID);
					}
				}
					
				return productList;
			}
		}
		return new List<string>();
	}

	/// <summary>
	/// Sums item-level sales over all sets, so a product listed in two sets counts both.
	/// TimesPurchasedLifetime counts set-level sales instead.
	/// </summary>
	public int TimesPurchased(string productID)
	{
		var times = 0;

		// Locate promo set we purchased
		foreach(var set in promoData)
		{
			// Find stored item we purchased
			foreach(var item in set.items)
			{
				if(item.productID.Equals(productID))
				{
					times += item.purchaseDates.Count;
				}
			}
		}
		return times;
	}
}
