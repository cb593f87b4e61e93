/*
 * Handles the back action by hiding the current frame through the frame manager, then hiding the
 * blurred background.
 */
using UnityEngine;
using TalnoRa.UI;

public class EasterEggsInfoFrame : ScalingFrame
{
	public override void DidPressBack ()
	{
		base.DidPressBack ();
		
		PPFrameManager.Instance.HideCurrent (true);

		bool blurBackground = true;

		if (blurBackground)
		{
			GameObject backgroundObject = GameObject.FindGameObjectWithTag ("BlurBackground");

			// The blur is left alone when no object carries the tag or that object has no blur
			// panel.
			if (backgroundObject != null && backgroundObject.GetComponent<BlurShaderPanel> () != null)
			{
				backgroundObject.GetComponent<BlurShaderPanel> ().HideBlur (true);
			}
		}
	}
}
