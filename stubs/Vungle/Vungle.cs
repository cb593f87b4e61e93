// Stand-in for the Vungle ads SDK: after init an ad is playable (unless GAME_OFFLINE=1); a played
// ad starts on the next frame and is watched to the end on the frame after.
using System;
using System.Collections.Generic;
using StandIns;

public class AdFinishedEventArgs : EventArgs
{
	public bool IsCompletedView { get; set; }
}

public static class Vungle
{
	public static event Action onAdStartedEvent;
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
	public static event Action<bool> adPlayableEvent;

	public static void init(string androidAppId, string iosAppId, string windowsAppId) {
		Console.WriteLine("Vungle: init");
		NextFrame.Call(() => adPlayableEvent?.Invoke(!Settings.Offline));
	}

	public static void playAdWithOptions(Dictionary<string, object> options) {
		Console.WriteLine("Vungle: play ad");
		NextFrame.Call(() => {
			onAdStartedEvent?.Invoke();
			NextFrame.Call(() => onAdFinishedEvent?.Invoke(new AdFinishedEventArgs { IsCompletedView = true }));
		});
	}

	public static void onPause() { Console.WriteLine("Vungle: pause"); }
	public static void onResume() { Console.WriteLine("Vungle: resume"); }
}
