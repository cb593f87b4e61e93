// Stand-in for Unity Ads: a rewarded video is always ready (unless GAME_OFFLINE=1) and is watched
// to the end; the result comes on the next frame.
using System;
using StandIns;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		public static bool IsReady() { return !Settings.Offline; }

		public static void Show(string placementId, ShowOptions options) {
			ShowResult result = IsReady() ? ShowResult.Finished : ShowResult.Failed;
			Console.WriteLine("Unity Ads: show " + placementId + ": " + result);
			if (options?.resultCallback != null) NextFrame.Call(() => options.resultCallback(result));
		}
	}
}
