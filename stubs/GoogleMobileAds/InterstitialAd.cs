// Stand-in for the Google Mobile Ads SDK: an interstitial loads on the next frame (unless
// GAME_OFFLINE=1), opens when shown and is closed on the next frame.
using System;
using StandIns;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		AdRequest() {}

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public void LoadAd(AdRequest request) {
			Console.WriteLine("AdMob: load interstitial " + adUnitId);
			NextFrame.Call(() => {
				loaded = !Settings.Offline;
				if (loaded) OnAdLoaded?.Invoke(this, EventArgs.Empty);
				else OnAdFailedToLoad?.Invoke(this, EventArgs.Empty);
			});
		}

		public bool IsLoaded() { return loaded; }

		public void Show() {
			if (!loaded) return;
			Console.WriteLine("AdMob: show interstitial " + adUnitId);
			loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			NextFrame.Call(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
		}
	}
}
