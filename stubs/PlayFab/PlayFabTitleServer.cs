// Stand-in for the PlayFab SDK (game server): the in-process title server. It keeps the players,
// their sign-in identities and their user data (with a data version) in a file under the data
// folder (GAME_DATA_DIR/playfab/title.json), so a restart sees the cloud copy. Server time is now;
// title data is empty unless a test sets it; the content files are those in
// GAME_DATA_DIR/playfab/content.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlayFab.ClientModels;
using StandIns;

namespace PlayFab
{
	public static class PlayFabTitleServer
	{
		class Player
		{
			public string PlayFabId;
			public DateTime Created;
			public DateTime? LastLogin;
			public uint DataVersion;
			public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
		}

		class Title
		{
			/// <summary>Sign-in identity ("android:id", "facebook:id", ...) to PlayFab id.</summary>
			public Dictionary<string, string> Identities = new Dictionary<string, string>();
			public Dictionary<string, Player> Players = new Dictionary<string, Player>();
			public Dictionary<string, string> TitleData = new Dictionary<string, string>();
		}

		internal class Refusal : Exception
		{
			public Refusal(PlayFabErrorCode code, int httpCode, string message) : base(message) { Error = new PlayFabError(code, httpCode, message); }
			public PlayFabError Error { get; }
		}

		static string FilePath { get { return Path.Combine(Settings.Folder("playfab"), "title.json"); } }

		static Title Read() { return Settings.ReadJson<Title>(FilePath); }

		static void Write(Title title) { Settings.WriteJson(FilePath, title); }

		/// <summary>For tests: sets (or, with null, removes) a title data entry.</summary>
		public static void SetTitleData(string key, string value) {
			Title title = Read();
			if (value == null) title.TitleData.Remove(key);
			else title.TitleData[key] = value;
			Write(title);
		}

		internal static LoginResult LogIn(string identity, bool createAccount) {
			Title title = Read();
			bool created = false;
			if (!title.Identities.TryGetValue(identity, out string id)) {
				if (!createAccount) throw new Refusal(PlayFabErrorCode.AccountNotFound, 400, "User not found");
				id = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
				title.Identities[identity] = id;
				title.Players[id] = new Player { PlayFabId = id, Created = DateTime.UtcNow };
				created = true;
			}
			Player player = title.Players[id];
			DateTime? lastLogin = player.LastLogin;
			player.LastLogin = DateTime.UtcNow;
			Write(title);
			return new LoginResult { PlayFabId = id, SessionTicket = id + "-" + Guid.NewGuid().ToString("N"), NewlyCreated = created, LastLoginTime = lastLogin };
		}

		/// <summary>Adds a sign-in identity to the player; one claimed by another player moves only when forced.</summary>
		internal static void Link(string playFabId, string identity, bool force) {
			Title title = Read();
			Find(title, playFabId);
			string kind = identity.Substring(0, identity.IndexOf(':') + 1);
			if (title.Identities.TryGetValue(identity, out string owner) && owner != playFabId && !force) {
				throw new Refusal(PlayFabErrorCode.LinkedAccountAlreadyClaimed, 400, "Linked account already claimed by another player");
			}
			if (title.Identities.Any(p => p.Value == playFabId && p.Key.StartsWith(kind) && p.Key != identity)) {
				throw new Refusal(PlayFabErrorCode.AccountAlreadyLinked, 400, "Account already linked");
			}
			title.Identities[identity] = playFabId;
			Write(title);
		}

		internal static UserAccountInfo AccountInfo(string playFabId) {
			Player player = Find(Read(), playFabId);
			return new UserAccountInfo { PlayFabId = player.PlayFabId, Created = player.Created, TitleInfo = new UserTitleInfo() };
		}

		static Player Find(Title title, string playFabId) {
			if (playFabId != null && title.Players.TryGetValue(playFabId, out Player player)) return player;
			throw new Refusal(PlayFabErrorCode.AccountNotFound, 400, "User not found");
		}

		internal static GetUserDataResult GetUserData(string playFabId, List<string> keys, uint? ifChangedFromDataVersion) {
			Player player = Find(Read(), playFabId);
			var data = new Dictionary<string, UserDataRecord>();
			if (ifChangedFromDataVersion == null || player.DataVersion > ifChangedFromDataVersion.Value) {
				foreach (var pair in player.Data) {
					if (keys == null || keys.Count == 0 || keys.Contains(pair.Key)) data[pair.Key] = new UserDataRecord { Value = pair.Value.Value, LastUpdated = pair.Value.LastUpdated };
				}
			}
			return new GetUserDataResult { Data = data, DataVersion = player.DataVersion };
		}

		/// <summary>Writes the values (a null value removes its key) and raises the data version.</summary>
		internal static UpdateUserDataResult UpdateUserData(string playFabId, Dictionary<string, string> values, List<string> keysToRemove) {
			if ((values == null || values.Count == 0) && (keysToRemove == null || keysToRemove.Count == 0)) {
				throw new Refusal(PlayFabErrorCode.InvalidParams, 400, "Invalid input parameters: no data to update");
			}
			Title title = Read();
			Player player = Find(title, playFabId);
			DateTime now = DateTime.UtcNow;
			foreach (var pair in values ?? new Dictionary<string, string>()) {
				if (pair.Value == null) player.Data.Remove(pair.Key);
				else player.Data[pair.Key] = new UserDataRecord { Value = pair.Value, LastUpdated = now };
			}
			foreach (string key in keysToRemove ?? new List<string>()) player.Data.Remove(key);
			player.DataVersion++;
			Write(title);
			return new UpdateUserDataResult { DataVersion = player.DataVersion };
		}

		/// <summary>A content file is GAME_DATA_DIR/playfab/content/&lt;key&gt;; its address is a file:// URL.</summary>
		internal static string ContentUrl(string key) {
			string path = Path.Combine(Settings.Folder("playfab"), "content", key ?? "");
			if (string.IsNullOrEmpty(key) || !File.Exists(path)) throw new Refusal(PlayFabErrorCode.ContentNotFound, 404, "Content not found: " + key);
			return new Uri(path).AbsoluteUri;
		}

		internal static GetTitleDataResult GetTitleData(List<string> keys) {
			Title title = Read();
			return new GetTitleDataResult {
				Data = title.TitleData.Where(p => keys == null || keys.Count == 0 || keys.Contains(p.Key)).ToDictionary(p => p.Key, p => p.Value),
			};
		}
	}
}
