using UnityEngine;

namespace TalnoRa.UI
{
	/// <summary>
	/// The upgrade shop frame. It hosts the ShopPanel, which builds the rows and does the buying;
	/// when money runs short, the purchase modal sends the player on to the coin or gem store.
	/// </summary>
	public class ShopFrame : ScalingFrame
	{
		[SerializeField]
		private ShopPanel shopPanel;

		public void SetCategory(ShopItemCategory category, int index)
		{
			shopPanel.SetCategory(category, index);
		}

		public void DidPressCoins()
		{
			PPFrameManager.Instance.HideCurrent();
			PPFrameManager.Instance.ShowInAppCoins();
			ShowBlur();
		}

		public void DidPressGems()
		{
			PPFrameManager.Instance.HideCurrent();
			PPFrameManager.Instance.ShowInAppGems();
			ShowBlur();
		}

		/// <summary>
		/// The blur stays when the shop was opened over another dialog, such as the venue frame, and
		/// goes when the map is back on top.
		/// </summary>
		public override void DidPressBack()
		{
			base.DidPressBack();
			PPFrameManager.Instance.HideCurrent(true);

			if (PPFrameManager.Instance.CurrentFrame != null && PPFrameManager.Instance.CurrentFrame.Identifier == "MAPFRAME")
			{
				GameObject blur = GameObject.FindGameObjectWithTag("BlurBackground");
				if (blur != null && blur.GetComponent<BlurShaderPanel>() != null)
				{
					blur.GetComponent<BlurShaderPanel>().HideBlur(true);
				}
			}
		}

		private void ShowBlur()
		{
			GameObject blur = GameObject.FindGameObjectWithTag("BlurBackground");
			if (blur != null && blur.GetComponent<BlurShaderPanel>() != null)
			{
				blur.GetComponent<BlurShaderPanel>().ShowBlur(true);
			}
		}
	}
}
