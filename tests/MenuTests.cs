/*
 * Runs the program from the main menu with scripted presses and checks screen dumps, log lines,
 * the save and the phone settings file for play routing, options, reset, the about and exit
 * frames, and the permission prompt. On a NewDataDir directory, Play first shows the permission
 * frame; its answer is kept in a device permissions file and in the phone settings, and later runs
 * read both back.
 */
using System.IO;
using Xunit;

/// <summary>The main menu, its settings and its frames, through the program.</summary>
public class MenuTests
{
	/// <summary>
	/// Opens the options frame and waits for it to show.
	/// </summary>
	const string Options = "press MainMenuFrame DidPressOptions; wait 2; ";

	/// <summary>
	/// Path of the device permissions file, which the permission tests read and rewrite between
	/// runs.
	/// </summary>
	static string Permissions(string dir)
	{
		return Path.Combine(dir, "device", "permissions.txt");
	}

	[Fact]
	public void PlayOpensTheComicsOnANewSaveAndTheMapOtherwise()
	{
		string dir = Harness.GrantedDataDir();
		// On a new save Play leads to the comics; the map is then reached by navigating to it
		// directly.
		string output = Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressPlay; wait 8; screen; press PPFrameManager NavigateToScene MapScene; wait 8; screen");
		Assert.Contains("== scene Comics", output);
		Assert.Contains("== scene MapScene", output);

		dir = Harness.GrantedDataDir();
		// One finished day makes the save no longer new, so Play goes straight to the map without
		// the comics.
		output = Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressDayPlus; press MainMenuFrame DidPressPlay; wait 8; screen");
		Assert.DoesNotContain("scene Comics", output);
		Assert.Contains("== scene MapScene", output);
	}

	[Fact]
	public void VolumesLanguageAndColourBlindModeHoldAfterARestart()
	{
		string dir = Harness.NewDataDir();
		// Option 1 is only applied after ChangeLanguageYesPressed; the save at the end stores it
		// as "fr".
		Harness.Play(dir, Harness.Menu + Options + "press OptionsPanel MusicVolumeChanged 0.5; press OptionsPanel SoundVolumeChanged 0; "
			+ "press OptionsPanel ColorBlindButtonPressed; press OptionsPanel LanguageSelectionChanged 1; press OptionsPanel ChangeLanguageYesPressed; "
			+ "press OptionsFrame DidPressBack; wait 2; press MainMenuFrame Save; wait 1");
		Assert.Equal("fr", Harness.LoadSave(dir).GetStringValueForKey("LANGUAGE_SELECTED"));

		// The second run reads the stored language, volumes and colour-blind mode back, shown here
		// by the French banner and indicator.
		string output = Harness.Play(dir, Harness.Menu + Options + "screen; press OptionsFrame DidPressBack; wait 1");
		Assert.Contains("text bannerText: TalnoRa : la boutique de potions", output);
		Assert.Contains("text colorBlindIndicator: Mode daltonien activé", output);
		PhoneSettings settings = Harness.Load<PhoneSettings>(dir, "phoneSettings.dat");
		Assert.Equal(0.5f, settings.musicVolume);
		Assert.Equal(0f, settings.sfxVolume);
		Assert.True(settings.colorBlindOption);
	}

	[Fact]
	public void ALanguageChangeWaitsForTheConfirmation()
	{
		string dir = Harness.NewDataDir();
		// Choosing index 0 opens no prompt, so only a change to another language asks for
		// confirmation.
		string output = Harness.Play(dir, Harness.Menu + Options + "press OptionsPanel LanguageSelectionChanged 0; screen; "
			+ "press OptionsPanel LanguageSelectionChanged 1; screen; press OptionsPanel ChangeLanguageNoPressed; screen");
		string[] screens = Harness.Screens(output);
		Assert.DoesNotContain("Change the language?", screens[0]);
		Assert.Contains("text changeLanguageModalText: Change the language?", screens[1]);
		Assert.DoesNotContain("Change the language?", screens[2]);
		// After No, the banner is still the plain title with nothing after it, so the language was
		// not changed.
		Assert.Contains("text bannerText: TalnoRa\n", screens[2]);
	}

	[Fact]
	public void ResetAllProgressGivesAFreshSaveAfterTheCountdown()
	{
		string dir = Harness.NewDataDir();
		// A day is finished and saved and colour-blind mode is turned on, so the reset has
		// something to clear in both the save and the settings.
		string output = Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressDayPlus; press MainMenuFrame Save; wait 1; " + Options
			+ "press OptionsPanel ColorBlindButtonPressed; press OptionsFrame DidPressBack; wait 2; " + Options
			+ "press OptionsPanel ResetButtonPressed; screen; press OptionsPanel ResetDataYesPressed; screen; "
			+ "wait 6; press OptionsPanel ResetDataYesPressed; press OptionsPanel ReturnToMainMenu; wait 8; screen");
		string[] screens = Harness.Screens(output);
		Assert.Contains("text yesResetText: Yes (5)", screens[0]);
		// A Yes pressed while the countdown still runs does nothing; one finished day is still
		// shown.
		Assert.Contains("text textUI: Finished Days: 1", screens[1]);
		// Only the Yes pressed after wait 6, past the five-second count, resets the progress, and
		// returning to the menu shows zero days.
		Assert.Contains("frame MAINMENUFRAME Shown", screens[2]);
		Assert.Contains("text textUI: Finished Days: 0", screens[2]);
		Assert.Equal(0, Harness.LoadSave(dir).LevelForKey("VENUE0_DAYS"));
		// The reset also puts colour-blind mode back to off.
		Assert.False(Harness.Load<PhoneSettings>(dir, "phoneSettings.dat").colorBlindOption);
	}

	[Fact]
	public void AboutShowsTheCreditsAndClosesOnADoubleTapOrBack()
	{
		// Two taps with a second between them leave the frame open, two taps in a row close it,
		// and the back key closes it as well.
		string output = Harness.Play(Harness.NewDataDir(), Harness.Menu + "press MainMenuFrame DidPressAbout; wait 2; screen; "
			+ "press AboutFrame DidTap; wait 1; press AboutFrame DidTap; wait 1; screen; press AboutFrame DidTap; press AboutFrame DidTap; wait 2; screen; "
			+ "press MainMenuFrame DidPressAbout; wait 2; back; wait 2; screen");
		string[] screens = Harness.Screens(output);
		Assert.Contains("frame ABOUTFRAME Shown", screens[0]);
		Assert.Contains("Game Designer</size></color>\nAlex Rivera", screens[0]);
		Assert.Contains("frame ABOUTFRAME Shown", screens[1]);
		Assert.DoesNotContain("ABOUTFRAME", screens[2]);
		Assert.DoesNotContain("ABOUTFRAME", screens[3]);
		Assert.Contains("frame MAINMENUFRAME Shown", screens[3]);
	}

	[Fact]
	public void TheBackKeyTogglesTheExitPromptAndExitEndsTheGame()
	{
		// Back opens the exit prompt, a second back closes it, a third opens it again, and Exit
		// ends the game.
		string output = Harness.Play(Harness.NewDataDir(), Harness.Menu + "back; wait 1; screen; back; wait 1; screen; back; wait 1; press ExitFrame DidPressExit; screen");
		string[] screens = Harness.Screens(output);
		// Three screens are asked for, but the last comes after Exit has ended the game, so only
		// two are printed.
		Assert.Equal(2, screens.Length);
		Assert.Contains("frame EXITFRAME Shown\nframe MAINMENUFRAME Shown", screens[0]);
		Assert.Contains("text exitMessage: Leave the game?", screens[0]);
		Assert.DoesNotContain("EXITFRAME", screens[1]);
	}

	[Fact]
	public void ThePermissionFrameAsksOnceGrantedAndShowsThePrivacyPolicy()
	{
		string dir = Harness.NewDataDir();
		// Okay grants the permission, writes it to the device file and lets Play go on to the
		// comics.
		string output = Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressPlay; wait 2; screen; press GrantPermissionFrame DidPressPrivacyPolicy; "
			+ "press GrantPermissionFrame DidPressOkay; wait 8; screen");
		Assert.Contains("frame GRANTPERMISSIONFRAME Shown", output);
		Assert.Contains("OpenURL: http://www.lanretor.com/privacy-policy/", output);
		Assert.Contains("== scene Comics", output);
		Assert.Equal("GET_ACCOUNTS", File.ReadAllText(Permissions(dir)).Trim());

		// A second run on the same directory finds the permission granted and asks no more.
		output = Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressPlay; wait 2; screen");
		Assert.DoesNotContain("GRANTPERMISSIONFRAME", output);
	}

	[Fact]
	public void ADenialIsSavedAndStopsLaterPromptsWhileBackLetsPlayOnlyOnce()
	{
		string dir = Harness.NewDataDir();
		// Back closes the prompt and Play still goes on, but nothing is stored, so the next run
		// asks again.
		string output = Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressPlay; wait 2; back; wait 8; screen");
		Assert.Contains("== scene Comics", output);
		output = Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressPlay; wait 2; screen");
		Assert.Contains("frame GRANTPERMISSIONFRAME Shown", output);

		// Rewrites the device file so the account permission is listed with a leading minus in
		// place of a plain grant.
		File.WriteAllText(Permissions(dir), "-GET_ACCOUNTS\n");
		output = Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressPlay; wait 2; screen; press GrantPermissionFrame DidPressDeny; wait 8; screen");
		// In this state the frame's button reads Grant permission, and Deny stores a permanent
		// denial in the phone settings.
		Assert.Contains("text okayButtonText: Grant permission", output);
		Assert.Contains("== scene Comics", output);
		Assert.True(Harness.Load<PhoneSettings>(dir, "phoneSettings.dat").permissionPermanentlyDenied);

		// With that denial stored, Play goes to the comics and shows no prompt.
		output = Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressPlay; wait 8; screen");
		Assert.DoesNotContain("GRANTPERMISSIONFRAME", output);
		Assert.Contains("== scene Comics", output);
	}
}
