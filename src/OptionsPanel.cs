/*
 * Drives the settings panel. On Start it fills the volume sliders, the color-blind indicator, the
 * version and PlayFab ID texts and the language dropdown from saved state. The handlers write
 * changes back through AudioManager, PhoneSettings, PlayerSaveData or FacebookManager. Language
 * changes, data reset and Facebook disconnect go through confirmation modals, and a five-second
 * countdown coroutine locks the reset modal's Yes button.
 */
using Lanretor.Util;
using Lanretor.PlayFab;
using Lanretor.Social;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections;

using SmartLocalization;
using SmartLocalization.Editor;
using System.Collections.Generic;

using Bribedex;

public class OptionsPanel : MonoBehaviour {

	[SerializeField] private OptionsFrame optionsFrame;

	//Menu
	[SerializeField] private Dropdown languageDropdown;
	[SerializeField] private Slider musicSlider;
	[SerializeField] private Slider soundSlider;
	[SerializeField] private Text playfabIdText;
	[SerializeField] private Text gameVersionText;
	[SerializeField] private Button fbDisconnectButton;
	[SerializeField] private Button mainMenuButton;
	[SerializeField] private GameObject fbDisconnectModal;

	//Reset
	[SerializeField] private Button resetButton;
	[SerializeField] private GameObject resetModalWarning;
	[SerializeField] private Button yesResetButton;
	[SerializeField] private Text yesResetText;
	[SerializeField] private GameObject resetModalComplete;

	[SerializeField] private LanguageList languageList;

	[SerializeField] private GameObject changeLanguageModal;

	[SerializeField] private GameObject colorBlindIndicator;

	[SerializeField] private Text gameVersion;
	/// <summary>
	/// Kept so that ResetDataNoPressed can stop the countdown that ResetButtonPressed started.
	/// </summary>
	private Coroutine resetRoutine;

	private LanguageData[] languages;
	private string languageSelected;

	public bool disableMainMenu = false;


	void Start() {
		musicSlider.value = AudioManager.musicVolume;
		soundSlider.value = AudioManager.sfxVolume;
		colorBlindIndicator.SetActive (PhoneSettings.Instance.colorBlindOption);

		gameVersionText.GetComponent<LocalizedText> ().SetParameters (new string[]{ Application.version });
		gameVersionText.GetComponent<LocalizedText> ().SetKey ("Settings.GameVersion");

		playfabIdText.GetComponent<LocalizedText> ().SetParameters (new string[]{ SingletonBehaviour<PlayFabManager>.Instance.PlayFabId });
		playfabIdText.GetComponent<LocalizedText> ().SetKey ("Common.PlayfabID");


		if (!Facebook.Unity.FB.IsLoggedIn) {
			fbDisconnectButton.gameObject.SetActive (false);
		}

		if (disableMainMenu) {
			mainMenuButton.gameObject.SetActive (false);
		}

		// Options are added in the order of languages, so dropdown index i always means
		// languages[i]; SetLanguageShown and LanguageSelectionChanged rely on this.
		languages = languageList.GetLanguages ();
		List<Dropdown.OptionData> optData = new List<Dropdown.OptionData>();
		foreach (LanguageData ld in languages) {
			optData.Add(new Dropdown.OptionData(ld.localizedName));
		}
		languageDropdown.options = optData;
		SetLanguageShown ();

	}

	void SetLanguageShown() {
		//Set previous language
		for (int i = 0; i < languages.Length; i++) {
			// If no language matches the saved code, the dropdown keeps its current value.
			if (PlayerSaveData.Instance.GetStringValueForKey ("LANGUAGE_SELECTED") == languages [i].code) {
				this.languageDropdown.value = i;
				break;
			}
		}
	}

	public void LanguageSelectionChanged(int index) {					
		// Only stores the choice and opens the confirm modal; nothing changes until Yes is
		// pressed.
		languageSelected = languages [index].code;
		if (PlayerSaveData.Instance.GetStringValueForKey ("LANGUAGE_SELECTED") != languageSelected) {
			changeLanguageModal.SetActive (true);
		}
	}

	public void ChangeLanguagePressed() {
		Debug.Log ("Current Language: " + PlayerSaveData.Instance.GetStringValueForKey ("LANGUAGE_SELECTED"));
		Debug.Log ("Chosen Language: " + languageSelected);
		if (PlayerSaveData.Instance.GetStringValueForKey ("LANGUAGE_SELECTED") != languageSelected) {
			changeLanguageModal.SetActive (true);
		}
	}

	public void ChangeLanguageYesPressed() {
		SmartLocalization.LanguageManager.Instance.ChangeLanguage (languageSelected);
		PlayerSaveData.Instance.SetStringValueForKey ("LANGUAGE_SELECTED", languageSelected);
		changeLanguageModal.gameObject.SetActive (false);
		// Both answers resync the dropdown to the saved language, which on No undoes the pending
		// choice.
		SetLanguageShown ();
	}

	public void ChangeLanguageNoPressed () {
		changeLanguageModal.SetActive (false);
		SetLanguageShown ();
	}

	public void MusicVolumeChanged(float value) {
		Singleton<AudioManager>.Instance.SetMusicVolume(value);
	}

	public void SoundVolumeChanged(float value) {
		Singleton<AudioManager>.Instance.SetSFXVolume (value);
	}

	public void ResetButtonPressed() {
		resetModalWarning.SetActive(true);
		resetRoutine = StartCoroutine(ButtonCountdown());
	}

	public void ColorBlindButtonPressed() {
		// Flips the stored flag and keeps the indicator and the global color-blind mode in step
		// with it.
		if (PhoneSettings.Instance.colorBlindOption) {
			PhoneSettings.Instance.colorBlindOption = false;
			colorBlindIndicator.SetActive (false);
			ColorBlindSettings.DisableBlindMode ();
		} else {
			PhoneSettings.Instance.colorBlindOption = true;
			colorBlindIndicator.SetActive (true);
			ColorBlindSettings.EnableBlindMode ();
		}
	}

	public void ResetDataYesPressed() {
		// Clears the player and phone saves and logs out of Facebook, then swaps the warning for
		// the completion modal. ReturnToMainMenu later leaves through OptionsFrame.
		PlayerManager.Instance.ClearSaveData();
		PhoneSettings.Instance.ClearSaveData ();

		if (Facebook.Unity.FB.IsLoggedIn) {
			Facebook.Unity.FB.LogOut ();
		}
		resetModalWarning.SetActive(false);
		resetModalComplete.SetActive(true);
	}

	public void ResetDataNoPressed() {
		resetModalWarning.SetActive(false);
		// Stopping the countdown leaves Yes disabled until the next ResetButtonPressed restarts
		// it.
		StopCoroutine(resetRoutine);
	}

	public void ReturnToMainMenu() {
		resetModalComplete.SetActive(false);
		optionsFrame.DidPressMainMenu();
	}


	public IEnumerator ButtonCountdown() {
		// Counts down once a second: the label reads (5), (4), (3), (2), (1). After the fifth wait
		// the value reaches 0 and the loop ends, then the parameter is cleared and Yes becomes
		// clickable.
		yesResetButton.interactable = false;
		float startTime = 5.0f;
		while(startTime > 0.0f) {
			yesResetText.GetComponent<LocalizedText>().SetParameters(new string[]{"(" + startTime + ")"});
			yesResetText.GetComponent<LocalizedText>().SetKey("Settings.Yes");
			yield return new WaitForSeconds(1.0f);
			startTime -= 1.0f;

		}

		yesResetText.GetComponent<LocalizedText>().SetParameters(new string[]{string.Empty});
		yesResetText.GetComponent<LocalizedText>().SetKey("Settings.Yes");
		yesResetButton.interactable = true;
	}

	//FB

	public void FbDisconnectPressed() {
		fbDisconnectModal.SetActive (true);
	}

	public void FbDisconnectYesPressed() {
		// The modal and button are hidden before the logout call. OnLogOut loads MapScene when
		// FacebookManager reports back.
		fbDisconnectModal.gameObject.SetActive (false);
		fbDisconnectButton.gameObject.SetActive (false);
		SingletonBehaviour<FacebookManager>.Instance.LogOut(OnLogOut);
	}

	public void FbDisconnectNoPressed() {
		fbDisconnectModal.SetActive (false);
	}

	public void OnLogOut(FacebookManager fbManager) {
		PPFrameManager.Instance.NavigateToScene("MapScene");
	}


}
