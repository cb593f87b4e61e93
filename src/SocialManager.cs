/*
 * Handles the social features: it starts the Facebook SDK, logs the player in, sends app invites
 * and opens the studio pages. Rewards are tracked through PlayerSaveData keys. A *_WAIT key set to
 * 1 marks that the player was sent to like or follow but has not been rewarded yet, and
 * CheckIfLiked and CheckIfFollowed report that state. Invited friend ids are stored in FbFriends.
 * When the app resumes from pause, CheckIfFriendsLiked pays coins for ids that now appear in the
 * friends list and removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using Bribedex;
using BitStrap;

public class SocialManager : Singleton<SocialManager>
{
	public const string FB_CONNECTED_KEY                    =   "FB_CONNECTED";
	public const string FB_LIKED_KEY                        =   "FB_LIKED";
	public const string FB_LIKED_WAIT_KEY                   =   "FB_LIKED_WAIT";
	public const string TW_FOLLOW_KEY                       =   "TW_FOLLOW";
	public const string TW_FOLLOW_WAIT_KEY                  =   "TW_FOLLOW_WAIT";

	public const string PP_FB_PAGE_ID                       =   "YOUR_FB_PAGE_ID";
	public const string PP_FB_PAGE_URL                      =   "https://www.facebook.com/examplestudio/";

	public const string PP_TW_HANDLE_ID                     =   "ExampleStudio";
	public const string PP_TW_HANDLE_URL                    =   "https://www.twitter.com/ExampleStudio";

	public const string PP_MO_WEBSITE                       =   "http://www.studio.example/";
	public const string PP_MO_FEEDBACK_TARGET               =   "feedback@studio.example";
	public const string PP_MO_FEEDBACK_SUBJECT              =   "Feedback for TalnoRa";
	public const string PP_MO_FEEDBACK_BODY                 =   "";

	public const int FB_CONNECT_REWARD                      =   1000;
	public const int FB_LIKED_REWARD                        =   500;
	public const int TW_FOLLOW_REWARD                       =   500;

	System.Action privateAction;
	bool leftApp;
	Coroutine fbOpen;
	Coroutine twOpen;



	/// <summary>
	/// Only the object that Singleton reports as Instance initialises, and any other copy destroys
	/// its GameObject; if Instance is null, nothing happens.
	/// </summary>
	void Awake()
	{
		if (Instance != null)
		{
			if (Instance == this)
			{
				Initialize();
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}

	void Initialize()
	{
		// FB.Init completes later, so ActivateApp runs in InitCallback; when the SDK is already
		// set up it runs right away.
		if (!FB.IsInitialized)
		{
			FB.Init(InitCallback, OnHideUnity);
		}
		else
		{
			FB.ActivateApp();
		}
	}

	void InitCallback ()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	public void TryFBLogin(System.Action result)
	{
		// Does nothing, and never calls result, unless the SDK is initialised and no user is
		// logged in; result waits in privateAction until AuthCallback runs.
		if (FB.IsInitialized && !FB.IsLoggedIn)
		{
			privateAction = result;
			FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, AuthCallback);
		}
	}

	void AuthCallback (ILoginResult result) {
		if (FB.IsLoggedIn)
		{
			AccessToken aToken = AccessToken.CurrentAccessToken;

			Debug.Log(aToken.UserId);
			foreach (string perm in aToken.Permissions)
			{
				Debug.Log(perm);
			}

			// The profile request runs on its own, and UserDataCallback forwards its gender field
			// to analytics.
			FB.API("me?fields=gender,birthday", HttpMethod.GET, UserDataCallback);

			// privateAction is cleared after it fires so a later login cannot trigger it again; on
			// cancel it stays stored.
			Callback.Trigger(privateAction);
			privateAction = null;
		}
		else
		{
			Debug.Log("User cancelled login");
		}
	}

	void UserDataCallback(IGraphResult result)
	{
		Debug.Log("RESULT :" + result.ToString());
		if (result.ResultDictionary.ContainsKey("gender"))
		{
			AnalyticsManager.SetGender(result.ResultDictionary["gender"]);
		}
		
	}

	public void TryInviteFriends(System.Action<IAppRequestResult> callback)
	{
		if (FB.IsLoggedIn)
		{
			string title = "Come mix potions with me!";

			// The app_non_users filter limits the dialog to friends who do not use the app yet.
			List<object> filters = new List<object>() { "app_non_users" };

			FB.AppRequest(title, filters: filters, title: "Invite Friends for FB", callback: delegate(IAppRequestResult result)
				{
					Debug.Log(result.RawResult);
					if (result.To != null)
					{
						foreach (string user in result.To)
						{
							// Each invited id is stored only once, so CheckIfFriendsLiked can
							// reward it later.
							if (!PlayerSaveData.Instance.FbFriends.Contains(user))
							{
								Debug.Log("ADDING : " + user  + " TO WAIT");
								PlayerSaveData.Instance.FbFriends.Add(user);
							}
						}
					}

					if (callback != null)
					{
						callback(result);
					}
				}
			);
		}
	}

	/// <summary>
	/// fbOpen is cleared one frame after the URL opens, so TryLikePage starts at most one open at a
	/// time.
	/// </summary>
	IEnumerator OpenFacebookPage()
	{
		Application.OpenURL(PP_FB_PAGE_URL);
		yield return null;
		fbOpen = null;
	}

	public void TryLikePage()
	{
		// The wait key is set before the page opens so CheckIfLiked can later report a pending
		// like reward.
		if (PlayerSaveData.Instance.LevelForKey(FB_LIKED_KEY) == 0)
		{
			PlayerSaveData.Instance.SetKeyValue(FB_LIKED_WAIT_KEY, 1);

			if (fbOpen == null)
			{
				fbOpen = StartCoroutine(OpenFacebookPage());
			}
		}
	}

	public static bool CheckIfLiked()
	{
		if (FB.IsInitialized && FB.IsLoggedIn && PlayerSaveData.Instance.LevelForKey(FB_LIKED_KEY) == 0 && PlayerSaveData.Instance.LevelForKey(FB_LIKED_WAIT_KEY) > 0)
		{
			return true;
		}
		return false;
	}

	IEnumerator OpenTwitter()
	{		
		Application.OpenURL(PP_TW_HANDLE_URL);
		yield return null;
		twOpen = null;
	}

	public void TryTwitterFollow()
	{
		// Once TW_FOLLOW is above zero, calling this has no effect.
		if (PlayerSaveData.Instance.LevelForKey(TW_FOLLOW_KEY) <= 0)
		{
			PlayerSaveData.Instance.SetKeyValue(TW_FOLLOW_WAIT_KEY, 1);

			if (twOpen == null)
			{
				twOpen = StartCoroutine(OpenTwitter());
			}	

			Application.OpenURL("twitter:///user?screen_name=ExampleStudio");
		}
	}

	public static bool CheckIfFollowed()
	{
		if (PlayerSaveData.Instance.LevelForKey(TW_FOLLOW_KEY) <= 0 && PlayerSaveData.Instance.LevelForKey(TW_FOLLOW_WAIT_KEY) > 0)
		{
			return true;
		}
		return false;
	}

	public void CheckIfFriendsLiked()
	{
		if (FB.IsInitialized && FB.IsLoggedIn && PlayerSaveData.Instance.FbFriends.Count > 0)
		{
			FB.API("me/friends", HttpMethod.GET, delegate(IGraphResult result)
				{
					Debug.Log("RESULT");
					if (result.ResultList != null && result.ResultList.Count > 0)
					{
						int fCount = 0;
						foreach (var r in result.ResultList)
						{
							// Each result entry is cast to string and matched against the stored
							// invitee ids, and each match is removed so it pays only once.
							string rr = (string)r;
							if (PlayerSaveData.Instance.FbFriends.Contains(rr))
							{
								PlayerSaveData.Instance.FbFriends.Remove(rr);
								fCount++;
							}
						}

						if (fCount > 0)
						{
							// Ten coins per matched friend; for example, three matches earn 3 * 10
							// = 30 coins.
							int reward = fCount * 10;

							PlayerSaveData.Instance.EarnCoins(reward);

							// The currency display is refreshed and the player state saved only
							// when at least one friend matched.
							Singleton<EventManager>.Instance.TriggerEvent(new RefreshCurrencyEvent());

							PlayerManager.Instance.Save();
						}
					}
				}
			);
		}
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Invite rewards are checked on resume (pauseStatus false); leftApp only records whether
		// the app is in the background.
		if (pauseStatus)
		{
			leftApp = true;
		}
		else
		{
			leftApp = false;
			CheckIfFriendsLiked();
		}
	}

	void OnInitComplete()
	{
		string logMessage = string.Format(
			"OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
			FB.IsLoggedIn,
			FB.IsInitialized);
		Debug.Log(logMessage);
	}

	void OnHideUnity(bool isGameShown)
	{

	}
}
