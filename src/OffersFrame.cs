/*
 * Frame that hosts the offers panel: SetOffersType stores the currency type and sets the title,
 * DidShow hands the type on so the panel rebuilds its items, and pressing back hides any blur
 * background and then the current frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using SmartLocalization.Editor;
using TalnoRa.Constants;
using TalnoRa.UI;
using Lanretor.AssetLoader;
using Facebook.Unity;

public class OffersFrame : ScalingFrame
{
	public OffersPanel offersPanel;
	

	private InAppType type;
	public OffersFrame() {}
	
	public override void DidPressBack()
	{
		base.DidPressBack();
		
		GameObject background = GameObject.FindGameObjectWithTag("BlurBackground");
		
		if (background != null && background.GetComponent<BlurShaderPanel>() != null)
		{
			background.GetComponent<BlurShaderPanel>().HideBlur(true);
		}
		
		PPFrameManager.Instance.HideCurrent(true);
	}

	public void SetOffersType(InAppType type)
	{
		this.type = type;
		offersPanel.UpdateText(type);
	}

	protected override void DidShow()
	{
		base.DidShow();
		offersPanel.SetType(this.type);
	}
}
