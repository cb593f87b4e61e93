// Stand-in for the Facebook SDK (sign-in): the access token and the result objects it answers with.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Facebook.Unity
{
	public class AccessToken
	{
		public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions) {
			TokenString = tokenString;
			UserId = userId;
			ExpirationTime = expirationTime;
			Permissions = new List<string>(permissions);
		}

		public static AccessToken CurrentAccessToken { get; internal set; }

		public string TokenString { get; }
		public string UserId { get; }
		public DateTime ExpirationTime { get; }
		public IEnumerable<string> Permissions { get; }

		/// <summary>The user a live token was issued to, or null: how the game server stand-in checks a token.</summary>
		internal static string UserIdForToken(string tokenString) {
			AccessToken current = CurrentAccessToken;
			if (current == null || tokenString != current.TokenString || current.ExpirationTime < DateTime.UtcNow) return null;
			return current.UserId;
		}

		internal void Save(string path) {
			File.WriteAllText(path, JsonConvert.SerializeObject(this));
		}

		internal static AccessToken Load(string path) {
			if (!File.Exists(path)) return null;
			var token = JsonConvert.DeserializeObject<AccessToken>(File.ReadAllText(path));
			return token != null && token.ExpirationTime > DateTime.UtcNow ? token : null;
		}
	}

	/// <summary>
	/// IResult here has no Cancelled flag, which the SDK's results carry.
	/// </summary>
	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }
	}

	public interface IAppRequestResult : IResult
	{
		IEnumerable<string> To { get; }
	}

	class FacebookResult : IResult
	{
		public string Error { get; set; }
		/// <summary>
		/// This stays empty even when RawResult holds JSON, unlike the SDK, which fills it by
		/// parsing the raw result.
		/// </summary>
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
		public string RawResult { get; set; } = "{}";
		public override string ToString() { return Error ?? RawResult; }
	}

	class FacebookLoginResult : FacebookResult, ILoginResult
	{
		public AccessToken AccessToken { get; set; }
	}

	class FacebookGraphResult : FacebookResult, IGraphResult
	{
		public IList<object> ResultList { get; set; } = new List<object>();
	}

	class FacebookAppRequestResult : FacebookResult, IAppRequestResult
	{
		public IEnumerable<string> To { get; set; } = new List<string>();
	}
}
