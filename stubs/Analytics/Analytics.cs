// Stand-in for Unity Analytics: records each call (for tests to read) and prints it; nothing is sent.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace UnityEngine.Analytics
{
	public enum Gender { Male, Female, Unknown }
	public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

	public static class Analytics
	{
		public static readonly List<KeyValuePair<string, IDictionary<string, object>>> RecordedEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();
		public static Gender? RecordedGender { get; private set; }

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			RecordedEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			Console.WriteLine("Analytics: " + customEventName + " " + JsonConvert.SerializeObject(eventData));
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult SetUserGender(Gender gender) {
			RecordedGender = gender;
			Console.WriteLine("Analytics: gender " + gender);
			return AnalyticsResult.Ok;
		}
	}
}
