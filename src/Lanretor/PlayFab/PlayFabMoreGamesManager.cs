using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using Lanretor.Util;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// One of the studio's other games, as listed in the "MoreGames" title data.
	/// </summary>
	public class PlayFabGame
	{
		public string name;
		public string iconPath;
		public string url;

		public PlayFabGame(Dictionary<string, object> data)
		{
			name = TitleDataReader.String(data, "name");
			iconPath = TitleDataReader.String(data, "icon_path");
			url = TitleDataReader.String(data, "url");
		}
	}

	/// <summary>
	/// Lists the studio's other games from title data ({"games": [...]}) and fetches their icons
	/// from the title's content.
	/// </summary>
	[AddComponentMenu("Lanretor/Managers/PlayFab More Games Manager")]
	public class PlayFabMoreGamesManager : SingletonBehaviour<PlayFabMoreGamesManager>
	{
		public string titleDataKey = "MoreGames";

		private PlayFabManager _playFabManager;

		protected override void SingleAwake()
		{
			base.SingleAwake();
			if (_playFabManager == null) _playFabManager = PlayFabManager.Instance;
		}

		/// <summary>
		/// Answers with an empty list when the title lists no games; a failed request is only
		/// logged.
		/// </summary>
		public void FetchGamesList(Action<PlayFabMoreGamesManager, List<PlayFabGame>> resultCallback)
		{
			_playFabManager.FetchTitleData(new List<string>() { titleDataKey }, (m, data) => {
				var games = new List<PlayFabGame>();
				string json;
				if (data.TryGetValue(titleDataKey, out json)) {
					var gamesData = Json.Deserialize(json) as Dictionary<string, object>;
					if (gamesData != null) {
						foreach (object gameData in TitleDataReader.List(gamesData, "games")) {
							var gameDictionary = gameData as Dictionary<string, object>;
							if (gameDictionary != null) games.Add(new PlayFabGame(gameDictionary));
						}
					}
				}
				if (resultCallback != null) resultCallback(this, games);
			}, (m, error) => Print("Failed to fetch the games list: " + error));
		}

		public void FetchIcon(PlayFabGame game, Action<PlayFabMoreGamesManager, Texture2D> resultCallback)
		{
			_playFabManager.FetchImageContent(game.iconPath, (m, texture) => {
				if (resultCallback != null) resultCallback(this, texture);
			}, (m, error) => Print("Failed to fetch the icon of " + game.name + ": " + error));
		}
	}
}
