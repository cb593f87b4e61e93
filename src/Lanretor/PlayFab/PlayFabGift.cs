using System;
using System.Collections.Generic;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// One gift of the "Gifts" title data. It can be claimed between its start and end dates by
	/// players who pass at least requiredFilters of its filters.
	/// </summary>
	public class PlayFabGift
	{
		public string giftID;
		public string title;
		public DateTime StartDate;
		public DateTime EndDate;
		public int requiredFilters;
		public List<PlayFabPlayerFilter> filters = new List<PlayFabPlayerFilter>();

		public PlayFabGift(Dictionary<string, object> data)
		{
			giftID = TitleDataReader.String(data, "id");
			title = TitleDataReader.String(data, "title");
			StartDate = TitleDataReader.Date(data, "start_date", DateTime.MinValue);
			EndDate = TitleDataReader.Date(data, "end_date", DateTime.MaxValue);
			requiredFilters = TitleDataReader.Int(data, "required_filters");

			foreach (object filterData in TitleDataReader.List(data, "filters"))
			{
				var filterDictionary = filterData as Dictionary<string, object>;
				if (filterDictionary != null)
				{
					filters.Add(new PlayFabPlayerFilter(filterDictionary));
				}
			}
		}
	}
}
