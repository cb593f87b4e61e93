/*
 * An achievements screen. When it finishes showing, it tells its panel so. On back it hides the
 * current frame, hides the blur on an object tagged BlurBackground when one exists, and raises a
 * tutorial condition event.
 */
using Bribedex;
using TalnoRa.UI;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementsFrame : ScalingFrame {

	[SerializeField] private AchievementsPanel achievementsPanel;

	public override void DidPressBack ()
	{
		base.DidPressBack ();
		PPFrameManager.Instance.HideCurrent ();

		// The blur object is found by tag on each back press, and a missing object or component is
		// skipped.
		var blurBG = GameObject.FindGameObjectWithTag ("BlurBackground");

		if (blurBG != null && blurBG.GetComponent<BlurShaderPanel> () != null) {
			blurBG.GetComponent<BlurShaderPanel> ().HideBlur(true);
		}

		Singleton<EventManager>.Instance.TriggerEvent (new TutorialConditionEvent ("DID_PRESS_ACHIEVE_BACK"));
	}

	protected override void DidShow ()
	{
		base.DidShow ();
		achievementsPanel.FinishedShowing ();
	}

	public void ShowGameCenter()
	{
		Social.ShowAchievementsUI ();
	}
}
