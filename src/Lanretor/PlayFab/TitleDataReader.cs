using System;
using System.Collections.Generic;
using System.Globalization;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// Reads the values of a title data entry parsed by MiniJSON, where numbers come as long or
	/// double. A missing value gives the fallback.
	/// </summary>
	internal static class TitleDataReader
	{
		public static string String(Dictionary<string, object> data, string key, string fallback = "")
		{
			object value;
			return data.TryGetValue(key, out value) && value != null ? value.ToString() : fallback;
		}

		public static int Int(Dictionary<string, object> data, string key, int fallback = 0)
		{
			object value;
			return data.TryGetValue(key, out value) && value != null ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : fallback;
		}

		public static double Double(Dictionary<string, object> data, string key, double fallback = 0)
		{
			object value;
			return data.TryGetValue(key, out value) && value != null ? Convert.ToDouble(value, CultureInfo.InvariantCulture) : fallback;
		}

		/// <summary>
		/// Dates without a zone are local times; dates with one are turned into local time.
		/// </summary>
		public static DateTime Date(Dictionary<string, object> data, string key, DateTime fallback)
		{
			DateTime date;
			if (DateTime.TryParse(String(data, key), CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
			{
				return date;
			}
			return fallback;
		}

		/// <summary>
		/// Matches enum names without regard to case or underscores, so "every_show" gives
		/// EveryShow.
		/// </summary>
		public static T Enum<T>(Dictionary<string, object> data, string key, T fallback) where T : struct
		{
			T result;
			if (System.Enum.TryParse(String(data, key).Replace("_", string.Empty), true, out result))
			{
				return result;
			}
			return fallback;
		}

		public static List<object> List(Dictionary<string, object> data, string key)
		{
			object value;
			return data.TryGetValue(key, out value) && value is List<object> ? (List<object>)value : new List<object>();
		}
	}
}
