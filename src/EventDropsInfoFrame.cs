/*
 * Information popup that closes itself on back and also hides the blur when an object tagged
 * BlurBackground carries a BlurShaderPanel.
 */
using UnityEngine;

public class EventDropsInfoFrame : TalnoRa.UI.ScalingFrame 
{
	public override void DidPressBack () 
	{
		base.DidPressBack ();
		PPFrameManager.Instance.HideCurrent (true);
		bool BLUR_SW = true;
		if (BLUR_SW == true) {
			var blurBackground = GameObject.FindGameObjectWithTag ("BlurBackground");
			if (blurBackground != null && blurBackground.GetComponent<BlurShaderPanel> () != null) {
				blurBackground.GetComponent<BlurShaderPanel> ().HideBlur (true);
			}
		}
	}
}
