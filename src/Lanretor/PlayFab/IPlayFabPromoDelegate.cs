using System;
using System.Collections.Generic;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// The game's record of shown and bought promo items, which the promo manager's purchase
	/// limits and item cycling read.
	/// </summary>
	public interface IPlayFabPromoDelegate
	{
		List<string> GetActivePromoItems(string setID, DateTime startDate, DateTime endDate);
		int TimesPurchased(string productID);
		int GetLastActiveItemIndex(string setID);
		int TimesPurchasedLifetime(string setID);
		int TimesPurchasedWithinTimePeriod(string setID, DateTime startDate, DateTime endDate);
	}
}
