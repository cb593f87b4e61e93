// Stand-in for Unity's social platform (Google Play Games / Game Center): the local user is
// signed in, reports are recorded and printed, and the platform UIs close at once.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; private set; } = true;

			public void Authenticate(Action<bool> callback) {
				if (callback != null) NextFrame.Call(() => callback(true));
			}
		}

		static readonly LocalUser user = new LocalUser();

		/// <summary>Achievement id to the progress reported for it.</summary>
		public static readonly Dictionary<string, double> ReportedProgress = new Dictionary<string, double>();
		/// <summary>Leaderboard id to the score reported to it.</summary>
		public static readonly Dictionary<string, long> ReportedScores = new Dictionary<string, long>();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			ReportedProgress[achievementID] = progress;
			Console.WriteLine("Social: achievement " + achievementID + " " + progress + "%");
			if (callback != null) NextFrame.Call(() => callback(user.authenticated));
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			ReportedScores[board] = score;
			Console.WriteLine("Social: score " + score + " on " + board);
			if (callback != null) NextFrame.Call(() => callback(user.authenticated));
		}

		public static void ShowAchievementsUI() {
			Console.WriteLine("Social: achievements UI shown and closed");
		}
	}
}
