// Stand-in for Unity's social platform (Google Play Games / Game Center): reports are printed
// and answered as made by a signed-in user, and the platform UIs close at once.
using System;
using StandIns;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>The namespace a game file names; no game code uses the local user.</summary>
	public interface ILocalUser {}
}

namespace UnityEngine
{
	public static class Social
	{
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Console.WriteLine("Social: achievement " + achievementID + " " + progress + "%");
			if (callback != null) NextFrame.Call(() => callback(true));
		}

		public static void ReportScore(long score, string board, Action<bool> callback) {
			Console.WriteLine("Social: score " + score + " on " + board);
			if (callback != null) NextFrame.Call(() => callback(true));
		}

		public static void ShowAchievementsUI() {
			Console.WriteLine("Social: achievements UI shown and closed");
		}
	}
}
