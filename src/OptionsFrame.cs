/*
 * Handles the settings frame's buttons. Most of its handlers hide the top frame and, when another
 * frame remains, show the one beneath it again.
 */
using UnityEngine;


using UnityEngine.UI;
using UnityEngine.SceneManagement;

using TalnoRa.UI;

public class OptionsFrame : ScalingFrame {
	public OptionsPanel optsPanel;

	/// <summary>
	/// Back also saves settings and removes the blur. The FrameCount check keeps FrameFromTop(1)
	/// from being asked for a frame that is not there.
	/// </summary>
	public override void DidPressBack() {
		base.DidPressBack ();
		PlayerManager.Instance.SaveSettings();
		PPFrameManager.Instance.HideCurrent (true);

		if (PPFrameManager.Instance.FrameCount () > 1) {
			PPFrameManager.Instance.FrameFromTop (1).Show (true);
		}

		GameObject blur = GameObject.FindGameObjectWithTag ("BlurBackground");
		if (blur != null && blur.GetComponent<BlurShaderPanel> () != null) {
			blur.GetComponent<BlurShaderPanel> ().HideBlur ();
		}
	}

	public void DidPressReset() {
		PPFrameManager.Instance.HideCurrent (true);
		if (PPFrameManager.Instance.FrameCount () > 1) {
			PPFrameManager.Instance.FrameFromTop (1).Show (true);
		}
	}

	public void DidPressSupport() {
		PPFrameManager.Instance.HideCurrent (true);
		if (PPFrameManager.Instance.FrameCount () > 1) {
			PPFrameManager.Instance.FrameFromTop (1).Show (true);
		}
	}

	public void DidPressTutorial() {
		PPFrameManager.Instance.HideCurrent (true);
		if (PPFrameManager.Instance.FrameCount () > 1) {
			PPFrameManager.Instance.FrameFromTop (1).Show (true);
		}
	}

	public void DidPressMainMenu() {
		//Save any PlayerPrefs when quitting scene
		PlayerManager.Instance.SaveSettings();
		PPFrameManager.Instance.NavigateToScene("MainMenu");
		PPFrameManager.Instance.HideAll(true);
	}

	public void DidPressRecipes() {
		// In the MainMenu scene the options frame stays open under the recipes frame; elsewhere it
		// is hidden first.
		if(SceneManager.GetActiveScene().name != "MainMenu")
			PPFrameManager.Instance.HideCurrent (true);
			
		PPFrameManager.Instance.ShowRecipes();
	}

	public void HideMainMenu() {
		// OptionsPanel.Start reads this flag, so the button is hidden only if the flag is set
		// before that Start runs.
		optsPanel.disableMainMenu = true;
	}



}
