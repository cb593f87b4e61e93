/*
 * Hosts the in-app purchase panel in a scaling frame. SetInAppType stores the type and sets the
 * panel title, the stored type drives item loading each time the frame shows, and hiding destroys
 * the items. Pressing back hides the tagged blur background and the current frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Bribedex;
using TalnoRa;
using TalnoRa.Constants;
using TalnoRa.UI;
using Facebook.Unity;
using GoogleMobileAds.Api;

public class InAppFrame: ScalingFrame {
	
	[SerializeField]
	public InAppPanel inAppPanel;

	private string type;

	public override void DidPressBack() {
		base.DidPressBack();
		var blurObj = GameObject.FindGameObjectWithTag("BlurBackground");
		if (blurObj != null && blurObj.GetComponent<BlurShaderPanel>() != null) {
			blurObj.GetComponent<BlurShaderPanel>().HideBlur(true);
		}
		PPFrameManager.Instance.HideCurrent(true);
	}

	public void SetInAppType(string type) {
		this.type = type;
		inAppPanel.UpdateText(type);
	}

	protected override void DidShow() {
		base.DidShow();
		inAppPanel.SetType(type);
	}

	protected override void DidHide() {
		base.DidHide();
		inAppPanel.ClearItems();
		
	}
}
