/*
 * Wraps the Facebook Unity SDK for the game. FacebookManager starts the SDK, logs the player in
 * with read permissions and reports the outcome through two events. It also fetches invitable
 * friends through a Graph API request. The request's "data" list is turned into
 * FacebookInvitableFriend values, each one parsing its own entry dictionary. A constructor also
 * walks the nested picture.data.url keys when they are present.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Lanretor.Util;

namespace Lanretor.Social
{
	/// <summary>
	/// The Facebook session of the player: SDK start-up, login with read permissions, logout and
	/// the friends the player can invite.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/Facebook Manager")]
	public class FacebookManager : SingletonBehaviour<FacebookManager>
	{
		/// <summary>
		/// Read only in SingleAwake. When false, the SDK is not started at Awake and waits for the
		/// first LogInWithReadPermissions call.
		/// </summary>
		public bool initOnAwake = true;
		public List<string> readPermissions = new List<string>() { "public_profile", "email", "user_friends" };

		public event Action<FacebookManager, IResult> LoggedInWithReadPermissions;
		public event Action<FacebookManager, IResult> FailedToLogInWithReadPermissions;

		/// <summary>
		/// FB.IsInitialized is checked first, so this reads false until the SDK has started.
		/// </summary>
		public bool IsLoggedIn {
			get { return FB.IsInitialized && FB.IsLoggedIn; }
		}

		protected override void SingleAwake() {
			base.SingleAwake();
			if (initOnAwake && !FB.IsInitialized) {
				FB.Init(OnInitComplete);
			}
		}

		/// <summary>
		/// Callback for every FB.Init call made here. A failed start is only logged, and no event
		/// is raised for it.
		/// </summary>
		private void OnInitComplete() {
			if (FB.IsInitialized) {
				FB.ActivateApp();
			}
			else {
				Print("Failed to initialize the Facebook SDK");
			}
		}

		public void LogInWithReadPermissions() {
			// The SDK must be up before it can log in, so a first call starts it and logs in after.
			if (!FB.IsInitialized) {
				FB.Init(() => {
					OnInitComplete();
					FB.LogInWithReadPermissions(readPermissions, OnLogInResult);
				});
				return;
			}
			FB.LogInWithReadPermissions(readPermissions, OnLogInResult);
		}

		/// <summary>
		/// Success is judged by FB.IsLoggedIn after the attempt, not by fields of the result.
		/// Either event passes the raw result on to its handlers.
		/// </summary>
		private void OnLogInResult(ILoginResult result) {
			if (FB.IsLoggedIn) {
				Print("Logged in as " + AccessToken.CurrentAccessToken.UserId);
				if (LoggedInWithReadPermissions != null)
					LoggedInWithReadPermissions(this, result);
			}
			else {
				Print("Login failed: " + result.Error);
				if (FailedToLogInWithReadPermissions != null)
					FailedToLogInWithReadPermissions(this, result);
			}
		}

		/// <summary>
		/// The callback runs right after FB.LogOut returns, with no result or state check.
		/// </summary>
		public void LogOut(Action<FacebookManager> callback) {
			FB.LogOut();
			if (callback != null)
				callback(this);
		}

		/// <summary>
		/// Answers with an empty list when the player is not logged in or the request fails.
		/// </summary>
		public void FetchInvitableFriendsForCurrentUser(Action<FacebookManager, List<FacebookInvitableFriend>> callback) {
			if (!IsLoggedIn) {
				if (callback != null)
					callback(this, new List<FacebookInvitableFriend>());
				return;
			}

			FB.API("/me/invitable_friends?fields=id,name,picture", HttpMethod.GET, (IGraphResult result) => {
				var friends = new List<FacebookInvitableFriend>();
				object data;
				// The list is filled only when there is no error and "data" is a list. An error is
				// logged. Any other response shape passes an empty list without logging.
				if (string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null && result.ResultDictionary.TryGetValue("data", out data)) {
					var entries = data as List<object>;
					if (entries != null) {
						foreach (object entry in entries) {
							friends.Add(new FacebookInvitableFriend(entry));
						}
					}
				}
				else if (!string.IsNullOrEmpty(result.Error)) {
					Print("Failed to fetch invitable friends: " + result.Error);
				}
				if (callback != null)
					callback(this, friends);
			});
		}
	}

	//  Data Structures

	public struct FacebookFriend
	{
		public string id;
		public string name;		

		public FacebookFriend(string id, string name) {
			this.id = id;
			this.name = name;
		}

		public FacebookFriend(Dictionary<string, object> entry)
		{
			this.id = entry["id"] as string;
			this.name = entry["name"] as string;
		}

        /// <summary>
        /// Takes the untyped list items from SDK JSON results. It casts each item to a dictionary
        /// and reads the "id" and "name" keys.
        /// </summary>
        public FacebookFriend(object entry) {
            var fbEntry = entry as Dictionary<string, object>;
            this.id = fbEntry["id"] as string;
            this.name = fbEntry["name"] as string;
        }
    }

	public struct FacebookInvitableFriend
	{
		public string id;
		public string name;
		public string pictureURL;

		public FacebookInvitableFriend(string id, string name, string pictureURL = "") {
			this.id = id;
			this.name = name;
			this.pictureURL = pictureURL;
		}

		/// <summary>
		/// pictureURL starts empty and is replaced only when the nested keys exist. For example,
		/// {"picture":{"data":{"url":"u"}}} gives "u".
		/// </summary>
		public FacebookInvitableFriend(Dictionary<string, object> entry)
		{
			this.id = entry["id"] as string;
			this.name = entry["name"] as string;
			this.pictureURL = string.Empty;

			TryExtractPictureURL(entry);
		}

        public FacebookInvitableFriend(object entry) {
            var fbEntry = entry as Dictionary<string, object>;
            this.id = fbEntry["id"] as string;
            this.name = fbEntry["name"] as string;
            this.pictureURL = string.Empty;

            TryExtractPictureURL(fbEntry);
        }

		/// <summary>
		/// Descends picture, then data, then url, one ContainsKey check per level.
		/// </summary>
		private void TryExtractPictureURL(Dictionary<string, object> entry) {
			if (entry.ContainsKey("picture")) {
				var picData = entry["picture"] as Dictionary<string, object>;
				if (picData.ContainsKey("data")) {
					var picDataData = picData["data"] as Dictionary<string, object>;
					if (picDataData.ContainsKey("url"))
						this.pictureURL = picDataData["url"] as string;
				}
			}
		}
	}
}
