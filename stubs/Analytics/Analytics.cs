// Stand-in for Unity Analytics: prints each call; nothing is sent.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Analytics
{
	public enum Gender { Male, Female, Unknown }
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		/// <summary>
		/// This stub always returns Ok, whereas Unity can return other results, such as
		/// AnalyticsDisabled.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			Console.WriteLine("Analytics: " + customEventName + " " + JsonConvert.SerializeObject(eventData));
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserGender(Gender gender) {
			Console.WriteLine("Analytics: gender " + gender);
			return AnalyticsResult.Ok;
		}
	}
}
