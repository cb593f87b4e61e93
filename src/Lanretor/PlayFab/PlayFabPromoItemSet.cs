using System;
using System.Collections.Generic;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// How a promo set fills its active items: EveryShow cycles through the items on each fetch;
	/// None leaves the choice to the game.
	/// </summary>
	public enum PromoCycleMode
	{
		None,
		EveryShow
	}

	/// <summary>
	/// When a promo set shows again. repeatSchedule holds the days: weekday abbreviations for
	/// Weekly ("mo,th"), days of the month for Monthly ("5,20"), days of the year for Yearly and a
	/// day count for DayInterval. None shows the set throughout its dates.
	/// </summary>
	public enum PromoRepeatMode
	{
		None,
		Daily,
		Weekly,
		Monthly,
		Yearly,
		DayInterval
	}

	/// <summary>
	/// A promotion from the "Promos" title data: product ids offered between the start and end
	/// dates, shown for showDuration seconds in each repeat cycle, with showCount items at a time.
	/// </summary>
	public class PlayFabPromoItemSet
	{
		public string setID;
		public List<string> items = new List<string>();
		public List<string> activeItems = new List<string>();
		public PromoCycleMode cycleMode;
		public PromoRepeatMode repeatMode;
		public string repeatSchedule;
		public DateTime startDate;
		public DateTime endDate;
		public int showCount;
		public double showDuration;
		public int purchaseLimitLifetime;
		public int purchaseLimitRepeat;

		public DateTime currentCycleStart { get; set; }
		public DateTime currentCycleEnd { get; set; }
		public int lastShownIndex { get; set; }

		public PlayFabPromoItemSet(Dictionary<string, object> data)
		{
			setID = TitleDataReader.String(data, "set_id");
			foreach (object item in TitleDataReader.List(data, "items"))
			{
				items.Add(item.ToString());
			}
			cycleMode = TitleDataReader.Enum(data, "cycle_mode", PromoCycleMode.None);
			repeatMode = TitleDataReader.Enum(data, "repeat_mode", PromoRepeatMode.None);
			repeatSchedule = TitleDataReader.String(data, "repeat_schedule");
			// A set without a start date has always run; the repeat schedules reach a day before it.
			startDate = TitleDataReader.Date(data, "start_date", DateTime.MinValue.AddDays(1));
			endDate = TitleDataReader.Date(data, "end_date", DateTime.MaxValue);
			showCount = TitleDataReader.Int(data, "show_count", items.Count);
			showDuration = TitleDataReader.Double(data, "show_duration");
			purchaseLimitLifetime = TitleDataReader.Int(data, "purchase_limit_lifetime");
			purchaseLimitRepeat = TitleDataReader.Int(data, "purchase_limit_repeat");

			currentCycleStart = startDate;
			currentCycleEnd = endDate;
			lastShownIndex = -1;
		}
	}
}
