// Stand-in for the PlayFab SDK's JSON helper, handing on to Newtonsoft.Json. A dictionary is
// written with its keys in ordinal order: the game hashes this text to tell whether the cloud holds
// the same data, and the order of a Hashtable's keys changes from run to run on .NET (string
// hashes are seeded per process), while Unity's runtime hashes strings alike on every run.
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace PlayFab.Json
{
	public static class PlayFabSimpleJson
	{
		public static string SerializeObject(object json) {
			if (json is IDictionary dictionary) {
				var sorted = new SortedDictionary<string, object>(StringComparer.Ordinal);
				foreach (DictionaryEntry entry in dictionary) sorted[entry.Key.ToString()] = entry.Value;
				return JsonConvert.SerializeObject(sorted);
			}
			return JsonConvert.SerializeObject(json);
		}

		public static T DeserializeObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}
}
