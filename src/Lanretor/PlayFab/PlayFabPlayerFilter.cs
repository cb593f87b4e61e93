using System.Collections.Generic;
using Lanretor.Config;

namespace Lanretor.PlayFab
{
	public enum PlayFabPlayerFilterType
	{
		PlayerID,
		FirstLogin,
		LastLogin,
		DaysSinceFirstLogin,
		Platform,
		DeviceType,
		PurchaseCount
	}

	/// <summary>
	/// One condition a player must meet for a gift: the player fact named by type is compared
	/// with value by rule.
	/// </summary>
	public class PlayFabPlayerFilter
	{
		public PlayFabPlayerFilterType type;
		public string value;
		public FilterRule rule;

		public PlayFabPlayerFilter(Dictionary<string, object> data)
		{
			type = TitleDataReader.Enum(data, "type", PlayFabPlayerFilterType.PlayerID);
			value = TitleDataReader.String(data, "value");
			rule = TitleDataReader.String(data, "rule").ToFilterRule();
		}
	}
}
