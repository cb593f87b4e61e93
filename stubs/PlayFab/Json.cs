// Stand-in for the PlayFab SDK's JSON helper, handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace PlayFab.Json
{
	public static class PlayFabSimpleJson
	{
		public static string SerializeObject(object json) { return JsonConvert.SerializeObject(json); }
		public static T DeserializeObject<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}
}
