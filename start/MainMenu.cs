/*
 * Registers builders, keyed by name, for the main menu and comics scenes and for the main menu,
 * logo, options, about, exit and permission-request prefabs. It also hands the frame manager the
 * prefabs it opens itself. Each builder creates a root object, attaches the frame component, and
 * wires each button by passing Build.Button the name of the frame or panel method it calls.
 * SetFramePrefabs and both scene builders look prefabs up by the names registered here.
 */
using System.Collections.Generic;
using Lanretor.AssetLoader;
using Lanretor.AssetLocation;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The MainMenu scene (the main menu frame pushed once loading ends, and the logo objects), the
/// Comics scene, and the options, about, exit and permission frames.
/// </summary>
public static class MainMenu
{
	public static void Register()
	{
		// Scenes are registered as method groups, and each prefab builder is a lambda. None of
		// them runs here; each runs only when the scene or prefab registry invokes it.
		SceneManager.Register("MainMenu", Scene);
		SceneManager.Register("Comics", Comics);
		Prefabs.Register("MainMenuFrame", () => {
			GameObject go = Build.Prefab("MainMenuFrame");
			MainMenuFrame frame = Build.Frame<MainMenuFrame>(go, "MAINMENUFRAME");
			Build.Button(go, frame, "DidPressPlay");
			Build.Button(go, frame, "DidPressOptions");
			Build.Button(go, frame, "DidPressAbout");
			// Only this button's object is stored on the frame. The other buttons are wired to
			// their methods and left unreferenced.
			frame.fbConnectButton = Build.Button(go, frame, "DidPressFacebookLogin").gameObject;
			Build.Button(go, frame, "TriggerBack");
			// Prefabs.Get sits inside the lambda, so it runs when the main menu frame is built,
			// not while Register is running. The AboutFrame registration further down is therefore
			// not needed at this point.
			frame.aboutFrame = Prefabs.Get("AboutFrame");
			frame.list = Resources.Load<UnlockList>("UnlockList");
			frame.guestList = Resources.Load<GuestList>("GuestList");
			// The day-plus and save buttons are wired under the cheatzPanel child rather than the
			// root, so they sit beneath that panel object.
			frame.cheatzPanel = Build.Child(go, "cheatzPanel");
			Build.Button(frame.cheatzPanel, frame, "DidPressDayPlus");
			Build.Button(frame.cheatzPanel, frame, "Save");
			return Build.Done(go);
		});
		Prefabs.Register("mainmenu_logo", () => {
			GameObject go = Build.Prefab("mainmenu_logo");
			go.AddComponent<Animator>();
			return go;
		});
		Prefabs.Register("OptionsFrame", OptionsFrame);
		Prefabs.Register("AboutFrame", () => {
			GameObject go = Build.Prefab("AboutFrame");
			AboutFrame frame = Build.Frame<AboutFrame>(go, "ABOUTFRAME");
			frame.creditsText = Build.Text(go, "creditsText");
			Build.Button(go, frame, "DidTap");
			Build.Button(go, frame, "DidPressBack");
			return Build.Done(go);
		});
		Prefabs.Register("ExitFrame", () => {
			GameObject go = Build.Prefab("ExitFrame");
			ExitFrame frame = Build.Frame<ExitFrame>(go, "EXITFRAME");
			Build.Label(go, "exitMessage", "Exit.Message");
			Build.Button(go, frame, "DidPressExit");
			Build.Button(go, frame, "DidPressBack");
			return Build.Done(go);
		});
		Prefabs.Register("GrantPermissionFrame", () => {
			GameObject go = Build.Prefab("GrantPermissionFrame");
			GrantPermissionFrame frame = Build.Frame<GrantPermissionFrame>(go, "GRANTPERMISSIONFRAME");
			// This frame's members are filled through Build.Set by member name, whereas the main
			// menu and about frames assign public fields directly.
			Build.Set(frame, "firstMessage", Build.LabelText(go, "firstMessage", "PermissionRequest.FirstMessage"));
			Build.Set(frame, "secondMessage", Build.LabelText(go, "secondMessage", "PermissionRequest.SecondMessage"));
			GameObject buttons = Build.Child(go, "Buttons");
			// The okay and deny buttons go under the Buttons child that carries the horizontal
			// layout group, which lays them out in a row. The privacy button sits on the root
			// instead.
			Build.Set(frame, "layoutGroup", buttons.AddComponent<HorizontalLayoutGroup>());
			Button okay = Build.Button(buttons, frame, "DidPressOkay");
			Build.Set(frame, "okayButtonText", Build.Text(okay.gameObject, "okayButtonText"));
			Build.Set(frame, "denyButton", Build.Button(buttons, frame, "DidPressDeny").gameObject);
			// The privacy label is built inside the privacy policy button, giving that button its
			// text.
			Build.Label(Build.Button(go, frame, "DidPressPrivacyPolicy").gameObject, "privacyText", "PermissionRequest.PrivacyPolicy");
			return Build.Done(go);
		});
	}

	/// <summary>
	/// Copies the options, exit and permission prefabs onto the frame manager, using the names
	/// registered by Register.
	/// </summary>
	public static void SetFramePrefabs(PPFrameManager manager)
	{
		manager.optionsFramePrefab = Prefabs.Get("OptionsFrame");
		manager.exitFramePrefab = Prefabs.Get("ExitFrame");
		manager.grantPermissionsPrefab = Prefabs.Get("GrantPermissionFrame");
	}

	/// <summary>A dialog inside a frame, closed until the code opens it.</summary>
	static GameObject Modal(GameObject parent, string name, string key)
	{
		GameObject go = Build.Child(parent, name);
		Build.Label(go, name + "Text", key);
		// The dialog starts inactive, and its label child is named after it plus Text, so
		// changeLanguageModal gets changeLanguageModalText.
		go.SetActive(false);
		return go;
	}

	static GameObject OptionsFrame()
	{
		GameObject go = Build.Prefab("OptionsFrame");
		OptionsFrame frame = Build.Frame<OptionsFrame>(go, "OPTIONSFRAME");
		Build.Button(go, frame, "DidPressBack");
		// The main menu button is wired to the frame's DidPressMainMenu and is also handed to the
		// panel below as mainMenuButton, so both hold the same button.
		Button mainMenu = Build.Button(go, frame, "DidPressMainMenu");
		Build.Button(go, frame, "DidPressRecipes");

		GameObject panelGo = Build.Child(go, "OptionsPanel");
		OptionsPanel panel = panelGo.AddComponent<OptionsPanel>();
		frame.optsPanel = panel;
		Build.Set(panel, "optionsFrame", frame);
		Build.Set(panel, "mainMenuButton", mainMenu);
		// Both texts get an empty localization key here.
		Build.Set(panel, "playfabIdText", Build.LabelText(panelGo, "playfabIdText", ""));
		Build.Set(panel, "gameVersionText", Build.LabelText(panelGo, "gameVersionText", ""));

		LanguageList languages = Resources.Load<LanguageList>("LanguageList");
		Build.Set(panel, "languageList", languages);
		GameObject dropdown = Build.Child(panelGo, "languageDropdown");
		Build.Set(panel, "languageDropdown", dropdown.AddComponent<Dropdown>());
		// Adds one button per language, each passing its index as a string to
		// LanguageSelectionChanged. With three languages, the dropdown gets buttons carrying 0, 1
		// and 2.
		for (int i = 0; i < languages.GetLanguages().Length; i++) {
			Build.Button(dropdown, panel, "LanguageSelectionChanged", i.ToString());
		}
		GameObject changeLanguage = Modal(panelGo, "changeLanguageModal", "Settings.ChangeLanguage");
		Build.Set(panel, "changeLanguageModal", changeLanguage);
		Build.Button(changeLanguage, panel, "ChangeLanguageYesPressed");
		Build.Button(changeLanguage, panel, "ChangeLanguageNoPressed");

		GameObject music = Build.Child(panelGo, "musicSlider");
		Build.Set(panel, "musicSlider", music.AddComponent<Slider>());
		GameObject sound = Build.Child(panelGo, "soundSlider");
		Build.Set(panel, "soundSlider", sound.AddComponent<Slider>());
		// Each step adds one button to each slider, so the loop adds six buttons in all: music and
		// sound at 0, 0.5 and 1.
		foreach (string step in new[] { "0", "0.5", "1" }) {
			Build.Button(music, panel, "MusicVolumeChanged", step);
			Build.Button(sound, panel, "SoundVolumeChanged", step);
		}

		GameObject colorBlind = Build.Button(panelGo, panel, "ColorBlindButtonPressed").gameObject;
		// The colour-blind indicator is a label inside the toggle button, and the panel keeps its
		// GameObject rather than the text component.
		Build.Set(panel, "colorBlindIndicator", Build.LabelText(colorBlind, "colorBlindIndicator", "Settings.ColorBlindOn").gameObject);

		// Reset uses two dialogs. The panel keeps the warning dialog's yes button and its text.
		// The completion dialog's only button calls ReturnToMainMenu.
		Build.Set(panel, "resetButton", Build.Button(panelGo, panel, "ResetButtonPressed"));
		GameObject warning = Modal(panelGo, "resetModalWarning", "Settings.ResetWarning");
		Build.Set(panel, "resetModalWarning", warning);
		Button yes = Build.Button(warning, panel, "ResetDataYesPressed");
		Build.Set(panel, "yesResetButton", yes);
		Build.Set(panel, "yesResetText", Build.LabelText(yes.gameObject, "yesResetText", "Settings.Yes"));
		Build.Button(warning, panel, "ResetDataNoPressed");
		GameObject complete = Modal(panelGo, "resetModalComplete", "Settings.ResetComplete");
		Build.Set(panel, "resetModalComplete", complete);
		Build.Button(complete, panel, "ReturnToMainMenu");

		Build.Set(panel, "fbDisconnectButton", Build.Button(panelGo, panel, "FbDisconnectPressed"));
		GameObject fbDisconnect = Modal(panelGo, "fbDisconnectModal", "Settings.FacebookDisconnect");
		Build.Set(panel, "fbDisconnectModal", fbDisconnect);
		Build.Button(fbDisconnect, panel, "FbDisconnectYesPressed");
		Build.Button(fbDisconnect, panel, "FbDisconnectNoPressed");
		return Build.Done(go);
	}

	public static void Scene()
	{
		Build.Camera();

		FrameLoader loader = Build.Object("FrameLoader").AddComponent<FrameLoader>();
		// The entry mainmenu matches the first argument of both asset locations below.
		Build.Set(loader, "assetsToLoad", new List<string> { "mainmenu" });

		GameObject objects = Build.Object("MainMenuObjects");
		objects.tag = "MainMenuObjects";
		MainMenuObjects menuObjects = objects.AddComponent<MainMenuObjects>();
		// The spine and static locations both name the same mainmenu_logo asset.
		menuObjects.spineLocation = new AssetLocation("mainmenu", "mainmenu_logo");
		menuObjects.staticLocation = new AssetLocation("mainmenu", "mainmenu_logo");
		menuObjects.bgPlacer = Build.Child(objects, "Background").AddComponent<AssetPlacer>();
		menuObjects.characterPlacer = Build.Child(objects, "Character").AddComponent<AssetPlacer>();
		Build.Done(objects);

		// The main menu frame is not built here; its prefab is handed to a PushFrame object
		// instead.
		PushFrame push = Build.Object("PushFrame").AddComponent<PushFrame>();
		Build.Set(push, "prefab", Prefabs.Get("MainMenuFrame"));
	}

	/// <summary>The comics play with no code of their own; their last page leads to the map.</summary>
	public static void Comics()
	{
		Build.Camera();
		GameObject comics = Build.Object("Comics");
		// PPFrameManager.Instance is read when this scene is built, so the button targets
		// whichever instance exists at that moment, passing MapScene to NavigateToScene.
		Build.Button(comics, PPFrameManager.Instance, "NavigateToScene", "MapScene");
	}
}
