using UnityEngine;
using Bribedex;
using SmartLocalization.Editor;

/// <summary>
/// Boost offer for one venue: a finished rewarded ad adds boosts to VENUE{n}_BOOSTS_LEFT, and each
/// boost doubles one day's takings at that venue when GameManager evaluates the day.
/// </summary>
public class WatchAdFrame : TalnoRa.UI.ScalingFrame {

	public GameObject askModal;
	public GameObject resultModal;
	public LocalizedText resultText;
	public int boostsPerAd = 1;

	private int venueIndex;

	void Start() {
		askModal.SetActive(true);
		resultModal.SetActive(false);
	}

	public void SetVenueToBoost(int index) {
		venueIndex = index;
	}

	public void DidPressWatchAd() {
		if (AdManager.HasIncentivizedAds()) {
			AdManager.RequestIncentivized(WatchAdFinished);
		}
		else {
			ShowResult("BoostFrame.NoAvailable");
		}
	}

	private void WatchAdFinished(bool success) {
		if (!success) {
			ShowResult("BoostFrame.NoAvailable");
			return;
		}

		PlayerSaveData.Instance.IncrementKey("VENUE" + venueIndex + "_BOOSTS_LEFT", boostsPerAd);
		PlayerManager.Instance.Save();
		EventManager.Instance.TriggerEvent(new MapVenue.VenueBoostedEvent());

		ShowResult("BoostFrame.Success");
	}

	private void ShowResult(string key) {
		askModal.SetActive(false);
		resultModal.SetActive(true);
		resultText.localizedKey = key;
	}

	/// <summary>
	/// The boost button hid the coin HUD under the map; it comes back with the map.
	/// </summary>
	public override void DidPressBack() {
		base.DidPressBack();
		PPFrameManager.Instance.HideCurrent(true);
		Lanretor.UI.Frame below = PPFrameManager.Instance.FrameFromTop(1);
		if (below != null) {
			below.Show(true);
		}

		GameObject blur = GameObject.FindGameObjectWithTag("BlurBackground");
		if (blur != null && blur.GetComponent<BlurShaderPanel>() != null) {
			blur.GetComponent<BlurShaderPanel>().HideBlur(true);
		}
	}
}
