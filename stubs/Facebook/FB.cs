// Stand-in for the Facebook SDK (sign-in): Init succeeds; login signs in the user named by
// FB_USER_ID (default "local-user") and keeps the session on the device across restarts; LogOut
// ends it; Graph API calls and app requests answer with empty results. Answers come on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIns;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public static class FB
	{
		static bool initialized;

		public static bool IsInitialized { get { return initialized; } }
		public static bool IsLoggedIn { get { return initialized && AccessToken.CurrentAccessToken != null; } }

		static string SessionFile { get { return Path.Combine(Settings.Folder("facebook"), "session.json"); } }

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null) {
			Console.WriteLine("Facebook: Init");
			initialized = true;
			AccessToken.CurrentAccessToken = AccessToken.Load(SessionFile);
			if (onInitComplete != null) NextFrame.Call(() => onInitComplete());
		}

		/// <summary>
		/// This only prints, whereas the SDK logs an app activation event with Facebook.
		/// </summary>
		public static void ActivateApp() {
			Console.WriteLine("Facebook: ActivateApp");
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) {
			Console.WriteLine("Facebook: LogInWithReadPermissions " + string.Join(",", permissions ?? Enumerable.Empty<string>()));
			var result = new FacebookLoginResult();
			if (!initialized) {
				result.Error = "The Facebook SDK is not initialized: call FB.Init first";
			} else if (Settings.Offline) {
				result.Error = "Network error: Facebook cannot be reached";
			} else {
				// There is no login dialog: the token is issued at once with every requested
				// permission, where the SDK lets the user cancel or decline.
				var token = new AccessToken(Guid.NewGuid().ToString("N"), Settings.FacebookUserId,
					DateTime.UtcNow.AddDays(60), (permissions ?? Enumerable.Empty<string>()).ToList());
				token.Save(SessionFile);
				AccessToken.CurrentAccessToken = token;
				result.AccessToken = token;
				result.RawResult = "{\"user_id\":\"" + token.UserId + "\"}";
			}
			if (callback != null) NextFrame.Call(() => callback(result));
		}

		public static void LogOut() {
			Console.WriteLine("Facebook: LogOut");
			AccessToken.CurrentAccessToken = null;
			if (File.Exists(SessionFile)) File.Delete(SessionFile);
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null) {
			Console.WriteLine("Facebook: API " + method + " " + query);
			var result = new FacebookGraphResult();
			if (!IsLoggedIn) result.Error = "An active access token must be used to query information about the current user.";
			else if (Settings.Offline) result.Error = "Network error: Facebook cannot be reached";
			if (callback != null) NextFrame.Call(() => callback(result));
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
				int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null) {
			Console.WriteLine("Facebook: AppRequest \"" + title + "\": " + message);
			var result = new FacebookAppRequestResult();
			// This sends nothing and shows no request dialog, unlike the SDK; only the login check
			// can fail.
			if (!IsLoggedIn) result.Error = "An active access token must be used to send app requests.";
			if (callback != null) NextFrame.Call(() => callback(result));
		}
	}
}
