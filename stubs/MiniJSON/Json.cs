// Replacement for the MiniJSON library, handing on to Newtonsoft.Json: objects come back as
// Dictionary<string, object>, arrays as List<object>, integers as long, other numbers as double,
// strings as they are written (dates are not parsed); text that is not JSON gives null.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) {
			if (json == null) return null;
			try {
				using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double }) {
					JToken token = JToken.ReadFrom(reader);
					if (reader.Read()) return null;
					return ToPlain(token);
				}
			} catch (JsonException) {
				return null;
			}
		}

		public static string Serialize(object obj) {
			return JsonConvert.SerializeObject(obj);
		}

		internal static object ToPlain(JToken token) {
			switch (token.Type) {
			case JTokenType.Object:
				var dict = new Dictionary<string, object>();
				foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = ToPlain(p.Value);
				return dict;
			case JTokenType.Array:
				var list = new List<object>();
				foreach (JToken item in (JArray)token) list.Add(ToPlain(item));
				return list;
			case JTokenType.Integer:
				object value = ((JValue)token).Value;
				return value is long ? value : (object)token.Value<double>();
			case JTokenType.Float:
				return token.Value<double>();
			case JTokenType.Boolean:
				return token.Value<bool>();
			case JTokenType.Null:
			case JTokenType.Undefined:
				return null;
			default:
				return token.Value<string>();
			}
		}
	}
}
