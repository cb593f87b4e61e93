using System;
using System.IO;
using System.Text;
using GooglePlayGames.BasicApi.Quests;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Save conflicts, Facebook connect and disconnect, and Google Play quest rewards, through the program.</summary>
public class CloudTests
{
	/// <summary>
	/// Opens the Facebook frame from the main menu and gives it a second to show.
	/// </summary>
	const string FacebookFrame = "press MainMenuFrame DidPressFacebookLogin; wait 1; ";
	/// <summary>
	/// Confirms the choice modal, then the follow-up modal, and waits 10 s for the chosen copy to
	/// load before printing the screen.
	/// </summary>
	const string Resolve = "press ChoiceModal Confirm; wait 1; press BasicModal Confirm; wait 10; screen";

	/// <summary>
	/// A synced save, then a day played offline (unsynced), then another device's upload of 7 days
	/// to the cloud (a newer data version).
	/// </summary>
	static string CloudNewer(string localInput)
	{
		string dir = Harness.NewDataDir();
		// An online run with no edits leaves a save that matches the cloud.
		Harness.Play(dir, Harness.Menu);
		// The same directory played offline, so the local change stays unsynced.
		Harness.Play(dir, Harness.Menu + localInput, offline: "1");
		// The replace only takes effect if the cloud text holds exactly "VENUE0_DAYS":0.0; raising
		// DataVersion to 2 marks this copy as newer than the local one.
		Harness.EditCloud(dir, (title, player) => {
			player["Data"]["Values"]["Value"] = ((string)player["Data"]["Values"]["Value"]).Replace("\"VENUE0_DAYS\":0.0", "\"VENUE0_DAYS\":7.0");
			player["DataVersion"] = 2;
		});
		return dir;
	}

	[Fact]
	public void AConflictAsksAfterTheMainMenuAndTheChoiceBecomesBothCopies()
	{
		// One extra day, saved: the local copy then differs from the cloud's 7 days.
		const string changed = "press MainMenuFrame DidPressDayPlus; press MainMenuFrame Save";
		string dir = CloudNewer(changed);
		// AskKeep keeps the local copy: 1 day stays in the save and is uploaded over the cloud's
		// 7.
		string output = Harness.Play(dir, Harness.Menu + "screen; press ConflictResolverFrame AskKeep; " + Resolve);
		Assert.Contains("frame CONFLICTRESOLVERFRAME Shown\nframe MAINMENUFRAME Hidden", output);
		Assert.Contains("text localDays: 1", output);
		Assert.Contains("text cloudDays: 7", output);
		Assert.Contains("== scene MapScene", output);
		Assert.Equal(1, Harness.LoadSave(dir).LevelForKey("VENUE0_DAYS"));
		Assert.Contains("\"VENUE0_DAYS\":1.0", Harness.CloudValues(dir));
		Assert.DoesNotContain("Exception", output);

		// A fresh directory, because the first round already overwrote the cloud.
		dir = CloudNewer(changed);
		// AskOverwrite takes the cloud copy, so the save holds 7 days and counts as synced.
		Harness.Play(dir, Harness.Menu + "press ConflictResolverFrame AskOverwrite; " + Resolve);
		Assert.Equal(7, Harness.LoadSave(dir).LevelForKey("VENUE0_DAYS"));
		Assert.True(Harness.LoadSave(dir).IsSynced);
		Assert.Contains("\"VENUE0_DAYS\":7.0", Harness.CloudValues(dir));
	}

	[Fact]
	public void ANewerCloudCopyOfTheSameUnsyncedDataIsTakenWithoutAsking()
	{
		// The cloud's code is still that of the data this device last uploaded and still holds.
		string dir = CloudNewer("press MainMenuFrame Save");
		string output = Harness.Play(dir, Harness.Menu + "screen");
		Assert.DoesNotContain("CONFLICTRESOLVERFRAME", output);
		// The main menu already shows the cloud's 7 days.
		Assert.Contains("text textUI: Finished Days: 7", output);
		Assert.True(Harness.LoadSave(dir).IsSynced);
	}

	[Fact]
	public void FacebookConnectsTheDeviceAccountAndDisconnectsFromTheOptions()
	{
		string dir = Harness.GrantedDataDir();
		// The frame is opened and closed once first: only the open frame answers the login.
		string output = Harness.Play(dir, Harness.Menu + FacebookFrame + "press FacebookFrame DidPressBack; wait 1; " + FacebookFrame + "screen; press FacebookFrame DidPressFacebookLogin; wait 2; screen; "
			+ "press MainMenuFrame DidPressFacebookLogin; press MainMenuFrame DidPressOptions; wait 2; "
			+ "press OptionsPanel FbDisconnectPressed; press OptionsPanel FbDisconnectYesPressed; wait 10; press DailyRewardFrame DidPressBack; wait 2; "
			+ "press MapFrame DidPressFacebook; wait 1; screen");
		Assert.Contains("frame FACEBOOKFRAME Shown\nframe MAINMENUFRAME Hidden", output);
		Assert.StartsWith(" MainMenu\nframe MAINMENUFRAME Shown", Harness.Screens(output)[1]);
		// Once connected, the harness finds no Facebook login button on the main menu to press.
		Assert.Contains("No button for MainMenuFrame.DidPressFacebookLogin", output);
		JObject identities = (JObject)JObject.Parse(File.ReadAllText(Harness.TitlePath(dir)))["Identities"];
		// Connecting maps the device identity and the Facebook identity to the same player.
		Assert.Equal((string)identities["android:stand-in-device-id"], (string)identities["facebook:local-user"]);
		// Disconnecting from the options removes the stored Facebook session.
		Assert.False(File.Exists(Path.Combine(dir, "facebook", "session.json")));
		Assert.Contains("== scene MapScene\nframe FACEBOOKFRAME Shown", output);
		Assert.DoesNotContain("Exception", output);

		// A second run on the same directory: logging in again finds nothing newer to load.
		output = Harness.Play(dir, Harness.Menu + FacebookFrame + "press FacebookLogin LoginToFacebook; wait 2; screen; press GetSaveFrame ButtonConfirm; wait 2; screen");
		string[] screens = Harness.Screens(output);
		Assert.Contains("frame GETSAVEFRAME Shown\nframe FACEBOOKFRAME Shown", screens[0]);
		Assert.Contains("text messageText: Your progress is up to date.", screens[0]);
		Assert.StartsWith(" MainMenu\nframe MAINMENUFRAME Shown", screens[1]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void TheOlderFacebookLoginLinksAnUnlinkedSaveWithABonus()
	{
		string dir = Harness.GrantedDataDir();
		string output = Harness.Play(dir, Harness.Menu + FacebookFrame + "press FacebookLogin LoginToFacebook; wait 1; screen; press GetSaveFrame ButtonConfirm; wait 1; screen");
		Assert.Contains("text messageText: Your progress is now linked to Facebook. Enjoy a bonus!", output);
		Assert.Contains("== scene MainMenu\nframe MAINMENUFRAME Shown\ntext", output);
		PlayerSaveData save = Harness.LoadSave(dir);
		// The linking bonus of 1000 is the only coins this new save holds.
		Assert.Equal(1000f, save.CurrentCoins);
		Assert.Equal("local-user", save.GetStringValueForKey("FACEBOOK_ID"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void AnotherAccountsSaveIsOfferedToReplaceOrResetWithNoBonus()
	{
		const string login = FacebookFrame + "press FacebookLogin LoginToFacebook; wait 1; screen; press GetSaveFrame ButtonConfirm; wait 10; screen";
		string dir = Harness.GrantedDataDir();
		// A day is played and saved so that there is local progress to lose.
		Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressDayPlus; press MainMenuFrame Save");
		Harness.EditSave(dir, save => save.SetStringValueForKey("FACEBOOK_ID", "old-friend"));
		string output = Harness.Play(dir, Harness.Menu + login);
		// The account names in the save and the login differ, so starting fresh resets days and
		// coins to 0.
		Assert.Contains("text messageText: This device's progress belongs to another Facebook account. Start fresh?", output);
		Assert.Equal(0, Harness.LoadSave(dir).LevelForKey("VENUE0_DAYS"));
		Assert.Equal(0f, Harness.LoadSave(dir).CurrentCoins);
		Assert.DoesNotContain("Exception", output);

		dir = Harness.GrantedDataDir();
		Harness.Play(dir, Harness.Menu);
		Harness.EditCloud(dir, (title, player) => {
			title["Identities"]["facebook:local-user"] = "OLDPLAYER";
			// The other player's values use the key=value|key=value form, with 0.5f written as a
			// float literal.
			title["Players"]["OLDPLAYER"] = JObject.FromObject(new { PlayFabId = "OLDPLAYER", DataVersion = 1, Data = new {
				CurrentCoins = new { Value = "4321" }, Timestamp = new { Value = "12/31/2025 23:00:00" },
				Values = new { Value = "VENUE0_DAYS=9|VENUE0_GOAL_PROGRESS=0.5f|SAVEFILE_VERSION=5" }, StringValues = new { Value = "FACEBOOK_ID=old-friend" },
				ShopValues = new { Value = "" }, StatValues = new { Value = "" }, AchvValues = new { Value = "" },
			} });
		});
		// The other device's save is read on a device set to another region.
		output = Harness.Play(dir, Harness.Menu + login, region: "de_DE.UTF-8");
		Assert.Contains("text messageText: This Facebook account has other saved progress. Replace the progress on this device?", output);
		Assert.Contains("text textUI: Finished Days: 9", output);
		Assert.Equal(4321f, Harness.LoadSave(dir).CurrentCoins);
		// The 0.5 must come back exactly, although the region uses a comma as its decimal
		// separator.
		Assert.Equal(0.5f, Harness.LoadSave(dir).FloatForKey("VENUE0_GOAL_PROGRESS"));
		Assert.Equal("old-friend", Harness.LoadSave(dir).GetStringValueForKey("FACEBOOK_ID"));
		Assert.DoesNotContain("Exception", output);
	}

	static (string dir, string output) ClaimQuest(string reward)
	{
		string dir = Harness.GrantedDataDir();
		// The process-wide variable points at the new directory before the quest is added.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		// The reward is pipe-separated category=count pairs, passed as UTF-8 bytes.
		QuestsClient.AddCompletedQuest("quest", Encoding.UTF8.GetBytes(reward));
		string output = Harness.Play(dir, Harness.ToMap + "press MapFrame DidPressGoogleQuests; wait 1; screen; press GoogleQuestRewardFrame ReceiveReward; wait 3", offline: "1");
		Assert.DoesNotContain("Exception", output);
		return (dir, output);
	}

	[Fact]
	public void AGooglePlayQuestRewardIsCreditedAndSaved()
	{
		// All four categories are shown on the frame and credited once to the saved totals.
		var (dir, output) = ClaimQuest("coin=500|ruby=3|sapphire=2|halloween_pumpkin=4");
		Assert.Contains("frame GOOGLEQUESTREWARDFRAME Shown", output);
		Assert.Contains("text coinText: 500\ntext rubyText: 3\ntext sapphireText: 2\ntext eventDropText: 4", output);
		PlayerSaveData save = Harness.LoadSave(dir);
		Assert.Equal(500f, save.CurrentCoins);
		Assert.Equal(3f, save.CurrentRubies);
		Assert.Equal(2f, save.CurrentSapphires);
		Assert.Equal(4f, save.CurrentHalloweenPumpkins);
	}

	[Fact]
	public void AQuestRewardCountsOnlyItsCategoriesAndTheFirstOfARepeatedOne()
	{
		// Gold is no category and is dropped; coin takes its first count, 7, not 100 or 107.
		var (dir, output) = ClaimQuest("sapphire=4|coin=7|coin=100|gold=9");
		// Coins are listed before sapphires whatever the reward string's order, and no ruby or
		// event row appears.
		Assert.Contains("text coinText: 7\ntext sapphireText: 4\ntext collectText", output);
		PlayerSaveData save = Harness.LoadSave(dir);
		Assert.Equal(7f, save.CurrentCoins);
		Assert.Equal(0f, save.CurrentRubies);
		Assert.Equal(4f, save.CurrentSapphires);
		Assert.Equal(0f, save.CurrentHalloweenPumpkins);
	}
}
