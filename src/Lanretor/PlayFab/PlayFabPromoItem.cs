using System.Collections.Generic;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// A store product that promo sets can offer. A purchase limit of 0 means no limit.
	/// </summary>
	public class PlayFabPromoItem
	{
		public string productID;
		public int purchaseLimit;

		public PlayFabPromoItem(Dictionary<string, object> data)
		{
			productID = TitleDataReader.String(data, "product_id");
			purchaseLimit = TitleDataReader.Int(data, "purchase_limit");
		}
	}
}
