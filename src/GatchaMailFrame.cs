using TalnoRa.UI;

/// <summary>
/// Gacha frame, shown on top of the guest frame. It hosts the GatchaPanel; when the player runs
/// short of currency it leaves for the matching store the way the guest frame does.
/// </summary>
public class GatchaMailFrame : ScalingFrame {

	public void OpenCurrencyFrame(CurrencyType type) {
		PPFrameManager.Instance.PopToIdentifier("MAPFRAME", true);

		if (type == CurrencyType.Coin) {
			PPFrameManager.Instance.ShowInAppCoins();
		}
		else if (type == CurrencyType.SpringEggs) {
			PPFrameManager.Instance.ShowEasterEggsInfo();
		}
		else {
			PPFrameManager.Instance.ShowInAppGems();
		}
	}

	/// <summary>
	/// Closing goes back to the guest frame underneath, which keeps the blur.
	/// </summary>
	public override void DidPressBack() {
		base.DidPressBack();
		PPFrameManager.Instance.HideCurrent(true);
	}
}
