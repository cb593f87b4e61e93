// Stand-in for the PlayFab SDK (game server): the client calls, served by the in-process title
// server. Answers come on the next frame; with GAME_OFFLINE=1 every call fails with ConnectionError.
using System;
using System.Collections.Generic;
using Facebook.Unity;
using PlayFab.ClientModels;
using StandIns;
using UnityEngine.Purchasing;

namespace PlayFab
{
	/// <summary>
	/// Every call here ignores customData and extraHeaders. The SDK returns customData on the
	/// result as CustomData and sends extraHeaders as request headers.
	/// </summary>
	public static class PlayFabClientAPI
	{
		/// <summary>The signed-in player of this client session.</summary>
		static string sessionPlayFabId;



		public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			// The stub never reads request.TitleId or PlayFabSettings.TitleId, so it does not
			// check that a title id is set. The SDK's login calls throw when neither is set.
			Serve("LoginWithAndroidDeviceID", false, () => LogIn("android:" + Required(request.AndroidDeviceId, "AndroidDeviceId"), request.CreateAccount), resultCallback, errorCallback);
		}

		public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("LoginWithIOSDeviceID", false, () => LogIn("ios:" + Required(request.DeviceId, "DeviceId"), request.CreateAccount), resultCallback, errorCallback);
		}

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("LoginWithCustomID", false, () => LogIn("custom:" + Required(request.CustomId, "CustomId"), request.CreateAccount), resultCallback, errorCallback);
		}

		public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("LoginWithFacebook", false, () => LogIn(FacebookIdentity(request.AccessToken), request.CreateAccount), resultCallback, errorCallback);
		}

		public static void LinkFacebookAccount(LinkFacebookAccountRequest request, Action<LinkFacebookAccountResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("LinkFacebookAccount", true, () => {
				PlayFabTitleServer.Link(sessionPlayFabId, FacebookIdentity(request.AccessToken), request.ForceLink == true);
				return new LinkFacebookAccountResult();
			}, resultCallback, errorCallback);
		}

		public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("GetAccountInfo", true, () => new GetAccountInfoResult { AccountInfo = PlayFabTitleServer.AccountInfo(string.IsNullOrEmpty(request.PlayFabId) ? sessionPlayFabId : request.PlayFabId) }, resultCallback, errorCallback);
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("GetUserData", true, () => PlayFabTitleServer.GetUserData(string.IsNullOrEmpty(request.PlayFabId) ? sessionPlayFabId : request.PlayFabId, request.Keys, request.IfChangedFromDataVersion), resultCallback, errorCallback);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("UpdateUserData", true, () => PlayFabTitleServer.UpdateUserData(sessionPlayFabId, request.Data, request.KeysToRemove), resultCallback, errorCallback);
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("GetTitleData", true, () => PlayFabTitleServer.GetTitleData(request.Keys), resultCallback, errorCallback);
		}

		public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("GetTime", true, () => new GetTimeResult { Time = DateTime.UtcNow }, resultCallback, errorCallback);
		}

		public static void GetContentDownloadUrl(GetContentDownloadUrlRequest request, Action<GetContentDownloadUrlResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("GetContentDownloadUrl", true, () => new GetContentDownloadUrlResult { URL = PlayFabTitleServer.ContentUrl(request.Key) }, resultCallback, errorCallback);
		}

		/// <summary>The title server keeps no friend links, so the list is empty.</summary>
		public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("GetFriendsList", true, () => new GetFriendsListResult { Friends = new List<FriendInfo>() }, resultCallback, errorCallback);
		}

		/// <summary>The title server publishes no news, so the list is empty.</summary>
		public static void GetTitleNews(GetTitleNewsRequest request, Action<GetTitleNewsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("GetTitleNews", true, () => new GetTitleNewsResult { News = new List<TitleNewsItem>() }, resultCallback, errorCallback);
		}

		/// <summary>Accepts only a purchase the billing stand-in signed.</summary>
		public static void ValidateGooglePlayPurchase(ValidateGooglePlayPurchaseRequest request, Action<ValidateGooglePlayPurchaseResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve("ValidateGooglePlayPurchase", true, () => {
				if (!StandInStore.IsGenuine(request.ReceiptJson, request.Signature)) throw new PlayFabTitleServer.Refusal(PlayFabErrorCode.InvalidReceipt, 400, "Invalid receipt");
				return new ValidateGooglePlayPurchaseResult();
			}, resultCallback, errorCallback);
		}

		/// <summary>The billing stand-in issues Google Play receipts only, so no App Store receipt is genuine.</summary>
		public static void ValidateIOSReceipt(ValidateIOSReceiptRequest request, Action<ValidateIOSReceiptResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null) {
			Serve<ValidateIOSReceiptResult>("ValidateIOSReceipt", true, () => {
				throw new PlayFabTitleServer.Refusal(PlayFabErrorCode.InvalidReceipt, 400, "Invalid receipt");
			}, resultCallback, errorCallback);
		}

		static string FacebookIdentity(string accessToken) {
			string userId = AccessToken.UserIdForToken(accessToken);
			if (userId == null) throw new PlayFabTitleServer.Refusal(PlayFabErrorCode.InvalidFacebookToken, 400, "Invalid Facebook token");
			return "facebook:" + userId;
		}

		static LoginResult LogIn(string identity, bool? createAccount) {
			LoginResult result = PlayFabTitleServer.LogIn(identity, createAccount == true);
			sessionPlayFabId = result.PlayFabId;
			return result;
		}

		static string Required(string value, string name) {
			if (string.IsNullOrEmpty(value)) throw new PlayFabTitleServer.Refusal(PlayFabErrorCode.InvalidParams, 400, "Invalid input parameters: " + name + " is required");
			return value;
		}

		static void Serve<TResult>(string call, bool needsLogin, Func<TResult> serve, Action<TResult> resultCallback, Action<PlayFabError> errorCallback) {
			TResult result = default(TResult);
			PlayFabError error = null;
			if (Settings.Offline) {
				error = new PlayFabError(PlayFabErrorCode.ConnectionError, 0, "Cannot reach the PlayFab server");
			} else if (needsLogin && sessionPlayFabId == null) {
				error = new PlayFabError(PlayFabErrorCode.NotAuthenticated, 401, "Must be logged in to call this method");
			} else {
				try {
					result = serve();
				} catch (PlayFabTitleServer.Refusal refusal) {
					error = refusal.Error;
				}
			}
			Console.WriteLine("PlayFab: " + call + (error == null ? "" : " failed: " + error.ErrorMessage));
			NextFrame.Call(() => {
				if (error != null) errorCallback?.Invoke(error);
				else resultCallback?.Invoke(result);
			});
		}
	}
}
