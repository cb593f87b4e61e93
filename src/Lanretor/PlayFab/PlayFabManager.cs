using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using MiniJSON;
using PlayFab;
using PlayFab.ClientModels;
using Lanretor.Util;
using Lanretor.Network;
using Lanretor.Monetization;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// The player's PlayFab session and the requests made with it. Login uses the Facebook
	/// session when there is one and the device otherwise, then fetches the user data, which
	/// LoggedIn hands on with its data version. It also checks store receipts for the
	/// PurchaseManager.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/PlayFab Manager")]
	public class PlayFabManager : SingletonBehaviour<PlayFabManager>, IPurchaseValidator
	{
		public string titleId;
		public bool logInOnStart = true;
		public Social.FacebookManager facebookManager;

		private string _playFabId = string.Empty;
		private string _facebookId = string.Empty;
		private bool _isLoggedIn;
		private bool _isLoggingIn;

		public event Action<PlayFabManager, Dictionary<string, UserDataRecord>, uint> LoggedIn;
		public event Action<PlayFabManager, string> FailedToLogIn;

		public string PlayFabId {
			get { return _playFabId; }
		}

		/// <summary>
		/// The Facebook user of the current session; empty for a device login.
		/// </summary>
		public string FacebookId {
			get { return _facebookId; }
		}

		public bool IsLoggedIn {
			get { return _isLoggedIn; }
		}

		protected override void SingleAwake()
		{
			base.SingleAwake();

			if (!string.IsNullOrEmpty(titleId))
				PlayFabSettings.TitleId = titleId;

			if (facebookManager == null)
				facebookManager = Social.FacebookManager.Instance;
			if (facebookManager != null)
				facebookManager.LoggedInWithReadPermissions += OnFacebookLoggedIn;
		}

		void Start()
		{
			if (logInOnStart)
				LogIn(true);
		}

		/// <summary>
		/// A Facebook login moves the PlayFab session to the account of that Facebook user.
		/// </summary>
		private void OnFacebookLoggedIn(Social.FacebookManager manager, Facebook.Unity.IResult result)
		{
			Print("Facebook logged in. Logging in to PlayFab with Facebook.");
			LogIn(true);
		}

		//  Login

		/// <summary>
		/// With a Facebook session, the account linked to that Facebook user is used. When there
		/// is none yet, the device account is used and linked to the Facebook user, so progress made
		/// on this device stays with the player.
		/// </summary>
		public void LogIn(bool createAccount)
		{
			if (_isLoggingIn) {
				Print("Login already in progress");
				return;
			}
			_isLoggingIn = true;

			if (facebookManager != null && facebookManager.IsLoggedIn) {
				Facebook.Unity.AccessToken token = Facebook.Unity.AccessToken.CurrentAccessToken;
				Print("Logging in with Facebook");
				var request = new LoginWithFacebookRequest {
					TitleId = PlayFabSettings.TitleId,
					AccessToken = token.TokenString,
					CreateAccount = false
				};
				PlayFabClientAPI.LoginWithFacebook(request, result => OnLogInResult(result, token.UserId), error => {
					Print("No account for this Facebook user (" + error.ErrorMessage + "). Logging in with the device.");
					LogInWithDevice(createAccount, token);
				});
			}
			else {
				LogInWithDevice(createAccount, null);
			}
		}

		private void LogInWithDevice(bool createAccount, Facebook.Unity.AccessToken facebookToken)
		{
			Action<LoginResult> onResult = result => {
				if (facebookToken == null) {
					OnLogInResult(result, string.Empty);
					return;
				}
				var linkRequest = new LinkFacebookAccountRequest { AccessToken = facebookToken.TokenString };
				PlayFabClientAPI.LinkFacebookAccount(linkRequest, linkResult => OnLogInResult(result, facebookToken.UserId), error => {
					Print("Could not link the Facebook user: " + error.ErrorMessage);
					OnLogInResult(result, string.Empty);
				});
			};

			if (Application.platform == RuntimePlatform.Android) {
				Print("Logging in with Android device");
				var request = new LoginWithAndroidDeviceIDRequest {
					TitleId = PlayFabSettings.TitleId,
					AndroidDeviceId = SystemInfo.deviceUniqueIdentifier,
					OS = SystemInfo.operatingSystem,
					AndroidDevice = SystemInfo.deviceModel,
					CreateAccount = createAccount
				};
				PlayFabClientAPI.LoginWithAndroidDeviceID(request, onResult, OnLogInError);
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer) {
				Print("Logging in with iOS device");
				var request = new LoginWithIOSDeviceIDRequest {
					TitleId = PlayFabSettings.TitleId,
					DeviceId = SystemInfo.deviceUniqueIdentifier,
					OS = SystemInfo.operatingSystem,
					DeviceModel = SystemInfo.deviceModel,
					CreateAccount = createAccount
				};
				PlayFabClientAPI.LoginWithIOSDeviceID(request, onResult, OnLogInError);
			}
			else {
				Print("Logging in with custom device id");
				var request = new LoginWithCustomIDRequest {
					TitleId = PlayFabSettings.TitleId,
					CustomId = SystemInfo.deviceUniqueIdentifier,
					CreateAccount = createAccount
				};
				PlayFabClientAPI.LoginWithCustomID(request, onResult, OnLogInError);
			}
		}

		private void OnLogInResult(LoginResult result, string facebookId)
		{
			Print("Logged in. PlayFab Id: " + result.PlayFabId);
			_playFabId = result.PlayFabId;
			_facebookId = facebookId;
			_isLoggedIn = true;

			// Login is reported only with the account's data, so listeners can compare it at once.
			GetUserData(null, (m, data, dataVersion) => {
				_isLoggingIn = false;
				if (LoggedIn != null)
					LoggedIn(this, data, dataVersion);
			}, (m, error) => {
				_isLoggingIn = false;
				if (FailedToLogIn != null)
					FailedToLogIn(this, error);
			});
		}

		private void OnLogInError(PlayFabError error)
		{
			Print("Login failed: " + error.ErrorMessage);
			_isLoggingIn = false;
			if (FailedToLogIn != null)
				FailedToLogIn(this, error.ErrorMessage);
		}

		//  User data

		/// <summary>
		/// Fetches the user data unless it is still at dataVersion, in which case the data comes
		/// back empty.
		/// </summary>
		public void FetchUserData(uint dataVersion, Action<PlayFabManager, Dictionary<string, UserDataRecord>, uint> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			GetUserData(dataVersion, resultCallback, errorCallback);
		}

		private void GetUserData(uint? ifChangedFromDataVersion, Action<PlayFabManager, Dictionary<string, UserDataRecord>, uint> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			if (!_isLoggedIn) {
				if (errorCallback != null) errorCallback(this, "PlayFab is not logged in");
				return;
			}

			var request = new GetUserDataRequest {
				PlayFabId = _playFabId,
				IfChangedFromDataVersion = ifChangedFromDataVersion
			};
			PlayFabClientAPI.GetUserData(request, result => {
				var data = result.Data ?? new Dictionary<string, UserDataRecord>();
				if (resultCallback != null) resultCallback(this, data, result.DataVersion);
			}, error => {
				if (errorCallback != null) errorCallback(this, error.ErrorMessage);
			});
		}

		/// <summary>
		/// Uploads the data with a "Metadata" record of the timestamp and versions, the record
		/// PlayFabData reads back when it ingests cloud data. The callback gets the new data
		/// version.
		/// </summary>
		public void UpdateUserData(Dictionary<string, string> data, string timestamp, string applicationVersion, string dataModelVersion, Action<PlayFabManager, uint> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			if (!_isLoggedIn) {
				if (errorCallback != null) errorCallback(this, "PlayFab is not logged in");
				return;
			}

			var metadata = new Dictionary<string, string>() {
				{"Timestamp", timestamp},
				{"AppVersion", applicationVersion},
				{"DataModelVersion", dataModelVersion}
			};
			var request = new UpdateUserDataRequest {
				Data = new Dictionary<string, string>(data)
			};
			request.Data["Metadata"] = Json.Serialize(metadata);

			PlayFabClientAPI.UpdateUserData(request, result => {
				if (resultCallback != null) resultCallback(this, result.DataVersion);
			}, error => {
				if (errorCallback != null) errorCallback(this, error.ErrorMessage);
			});
		}

		//  Title

		/// <summary>
		/// The server's current time, in UTC.
		/// </summary>
		public void FetchTime(Action<PlayFabManager, DateTime> resultCallback, Action<PlayFabManager, string> errorCallback = null)
		{
			PlayFabClientAPI.GetTime(new GetTimeRequest(), result => {
				if (resultCallback != null) resultCallback(this, result.Time);
			}, error => {
				if (errorCallback != null) errorCallback(this, error.ErrorMessage);
			});
		}

		/// <summary>
		/// Keys without title data are left out of the result.
		/// </summary>
		public void FetchTitleData(List<string> keys, Action<PlayFabManager, Dictionary<string, string>> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			PlayFabClientAPI.GetTitleData(new GetTitleDataRequest { Keys = keys }, result => {
				if (resultCallback != null) resultCallback(this, result.Data ?? new Dictionary<string, string>());
			}, error => {
				if (errorCallback != null) errorCallback(this, error.ErrorMessage);
			});
		}

		/// <summary>
		/// Downloads an image of the title's content by its content path.
		/// </summary>
		public void FetchImageContent(string path, Action<PlayFabManager, Texture2D> resultCallback, Action<PlayFabManager, string> errorCallback)
		{
			PlayFabClientAPI.GetContentDownloadUrl(new GetContentDownloadUrlRequest { Key = path }, result => {
				DownloadTexture(result.URL, texture => {
					if (resultCallback != null) resultCallback(this, texture);
				}, () => {
					if (errorCallback != null) errorCallback(this, "Failed to download content: " + path);
				});
			}, error => {
				if (errorCallback != null) errorCallback(this, error.ErrorMessage);
			});
		}

		private void DownloadTexture(string url, Action<Texture2D> resultCallback, Action errorCallback)
		{
			NetworkManager.Instance.LoadTexture(url, texture => {
				if (texture != null)
					resultCallback(texture);
				else
					errorCallback();
			});
		}

		//  Players

		/// <summary>
		/// The player's avatar scaled to width by height; nothing is answered when the player has
		/// no avatar.
		/// </summary>
		public void FetchProfilePicture(string playFabId, int width, int height, Action<PlayFabManager, Texture2D> resultCallback)
		{
			PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest { PlayFabId = playFabId }, result => {
				var titleInfo = result.AccountInfo != null ? result.AccountInfo.TitleInfo : null;
				if (titleInfo == null || string.IsNullOrEmpty(titleInfo.AvatarUrl)) {
					Print("No profile picture for " + playFabId);
					return;
				}
				DownloadTexture(titleInfo.AvatarUrl, texture => {
					TextureScaler.scale(texture, width, height, FilterMode.Bilinear);
					if (resultCallback != null) resultCallback(this, texture);
				}, () => Print("Failed to download the profile picture of " + playFabId));
			}, error => Print("Failed to fetch account info: " + error.ErrorMessage));
		}

		public void FetchProfileName(string playFabId, Action<PlayFabManager, string> resultCallback)
		{
			PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest { PlayFabId = playFabId }, result => {
				var titleInfo = result.AccountInfo != null ? result.AccountInfo.TitleInfo : null;
				string name = titleInfo != null ? titleInfo.DisplayName : null;
				if (resultCallback != null) resultCallback(this, name ?? string.Empty);
			}, error => Print("Failed to fetch account info: " + error.ErrorMessage));
		}

		public void FetchFriendsList(Action<PlayFabManager, List<FriendInfo>> resultCallback)
		{
			PlayFabClientAPI.GetFriendsList(new GetFriendsListRequest { IncludeFacebookFriends = true }, result => {
				if (resultCallback != null) resultCallback(this, result.Friends ?? new List<FriendInfo>());
			}, error => Print("Failed to fetch friends: " + error.ErrorMessage));
		}

		public void FetchNews(int count, Action<PlayFabManager, List<TitleNewsItem>> resultCallback)
		{
			PlayFabClientAPI.GetTitleNews(new GetTitleNewsRequest { Count = count }, result => {
				if (resultCallback != null) resultCallback(this, result.News ?? new List<TitleNewsItem>());
			}, error => Print("Failed to fetch news: " + error.ErrorMessage));
		}

		//  Receipt validation

		/// <summary>
		/// Sends the store receipt to PlayFab. A receipt the server rejects, or one it cannot read,
		/// counts as an invalid signature; without a session nothing can be checked.
		/// </summary>
		public void ValidatePurchase(Product product, Action<ValidationResult> callback)
		{
			if (!_isLoggedIn) {
				callback(ValidationResult.PurchasingUnavailable);
				return;
			}

			var receipt = Json.Deserialize(product.receipt ?? string.Empty) as Dictionary<string, object>;
			object store, payload;
			if (receipt == null || !receipt.TryGetValue("Store", out store) || !receipt.TryGetValue("Payload", out payload)) {
				callback(ValidationResult.SignatureInvalid);
				return;
			}

			string currencyCode = product.metadata.isoCurrencyCode;
			// Prices go to PlayFab in cents.
			int price = (int)Math.Round(product.metadata.localizedPrice * 100m);

			if ((string)store == StoreType.GooglePlay.Name()) {
				var googleReceipt = Json.Deserialize((string)payload) as Dictionary<string, object>;
				object json, signature;
				if (googleReceipt == null || !googleReceipt.TryGetValue("json", out json) || !googleReceipt.TryGetValue("signature", out signature)) {
					callback(ValidationResult.SignatureInvalid);
					return;
				}
				var request = new ValidateGooglePlayPurchaseRequest {
					ReceiptJson = (string)json,
					Signature = (string)signature,
					CurrencyCode = currencyCode,
					PurchasePrice = (uint)price
				};
				PlayFabClientAPI.ValidateGooglePlayPurchase(request, result => callback(ValidationResult.OK), error => {
					Print("Receipt rejected: " + error.ErrorMessage);
					callback(ValidationResult.SignatureInvalid);
				});
			}
			else if ((string)store == StoreType.AppleAppStore.Name()) {
				var request = new ValidateIOSReceiptRequest {
					ReceiptData = (string)payload,
					CurrencyCode = currencyCode,
					PurchasePrice = price
				};
				PlayFabClientAPI.ValidateIOSReceipt(request, result => callback(ValidationResult.OK), error => {
					Print("Receipt rejected: " + error.ErrorMessage);
					callback(ValidationResult.SignatureInvalid);
				});
			}
			else {
				callback(ValidationResult.Unknown);
			}
		}
	}
}
