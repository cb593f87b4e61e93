// Stand-in for the PlayFab SDK (game server): the request and result models of the client calls.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public class LoginWithAndroidDeviceIDRequest
	{
		public string TitleId;
		public string AndroidDeviceId;
		public string OS;
		public string AndroidDevice;
		public bool? CreateAccount;
	}

	public class LoginWithIOSDeviceIDRequest
	{
		public string TitleId;
		public string DeviceId;
		public string OS;
		public string DeviceModel;
		public bool? CreateAccount;
	}

	public class LoginWithCustomIDRequest
	{
		public string TitleId;
		public string CustomId;
		public bool? CreateAccount;
	}

	public class LoginWithFacebookRequest
	{
		public string TitleId;
		public string AccessToken;
		public bool? CreateAccount;
	}

	/// <summary>
	/// The SDK's LoginResult also carries EntityToken and InfoResultPayload, which this stub leaves
	/// out.
	/// </summary>
	public class LoginResult
	{
		public string PlayFabId;
		public string SessionTicket;
		public bool NewlyCreated;
		public DateTime? LastLoginTime;
	}

	public class LinkFacebookAccountRequest
	{
		public string AccessToken;
		public bool? ForceLink;
	}

	/// <summary>
	/// These result classes do not derive from the SDK's PlayFabResultCommon, so they have no
	/// CustomData or Request fields.
	/// </summary>
	public class LinkFacebookAccountResult {}

	public class GetAccountInfoRequest
	{
		public string PlayFabId;
	}

	public class GetAccountInfoResult
	{
		public UserAccountInfo AccountInfo;
	}

	public class UserAccountInfo
	{
		public string PlayFabId;
		public DateTime Created;
		public UserTitleInfo TitleInfo;
	}

	public class UserTitleInfo
	{
		public string DisplayName;
		public string AvatarUrl;
	}

	/// <summary>
	/// The SDK's UserDataRecord also has a Permission field, which this stub lacks.
	/// </summary>
	public class UserDataRecord
	{
		public string Value;
		public DateTime LastUpdated;
	}

	public class GetUserDataRequest
	{
		public string PlayFabId;
		public List<string> Keys;
		public uint? IfChangedFromDataVersion;
	}

	public class GetUserDataResult
	{
		public Dictionary<string, UserDataRecord> Data;
		public uint DataVersion;
	}

	public class UpdateUserDataRequest
	{
		public Dictionary<string, string> Data;
		public List<string> KeysToRemove;
	}

	public class UpdateUserDataResult
	{
		public uint DataVersion;
	}

	public class GetTitleDataRequest
	{
		public List<string> Keys;
	}

	public class GetTitleDataResult
	{
		public Dictionary<string, string> Data;
	}

	public class GetTimeRequest {}

	public class GetTimeResult
	{
		public DateTime Time;
	}

	public class GetFriendsListRequest
	{
		public bool? IncludeFacebookFriends;
	}

	public class GetFriendsListResult
	{
		public List<FriendInfo> Friends;
	}

	public class FriendInfo
	{
		public string FriendPlayFabId;
	}

	public class GetTitleNewsRequest
	{
		public int? Count;
	}

	public class GetTitleNewsResult
	{
		public List<TitleNewsItem> News;
	}

	public class TitleNewsItem
	{
		public DateTime Timestamp;
		public string Title;
		public string Body;
	}

	public class GetContentDownloadUrlRequest
	{
		public string Key;
	}

	public class GetContentDownloadUrlResult
	{
		public string URL;
	}

	public class ValidateGooglePlayPurchaseRequest
	{
		public string ReceiptJson;
		public string Signature;
		public string CurrencyCode;
		public uint? PurchasePrice;
	}

	public class ValidateGooglePlayPurchaseResult {}

	public class ValidateIOSReceiptRequest
	{
		public string ReceiptData;
		public string CurrencyCode;
		public int PurchasePrice;
	}

	public class ValidateIOSReceiptResult {}
}
