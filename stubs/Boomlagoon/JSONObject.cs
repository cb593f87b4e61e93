// Replacement for the Boomlagoon JSON library, handing on to Newtonsoft.Json: a parsed JSON object
// with its values read by key.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Boomlagoon.JSON
{
	public class JSONObject
	{
		readonly Dictionary<string, object> values;

		JSONObject(Dictionary<string, object> values) { this.values = values; }

		/// <summary>The object the text holds, or null when it is not a JSON object.</summary>
		public static JSONObject Parse(string json) {
			return MiniJSON.Json.Deserialize(json) is Dictionary<string, object> dict ? new JSONObject(dict) : null;
		}

		public string GetString(string key) {
			return values.TryGetValue(key, out object value) ? value as string : null;
		}

		public override string ToString() {
			return JsonConvert.SerializeObject(values);
		}
	}
}
