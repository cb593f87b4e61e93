using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

/// <summary>The map hub, its venues and the daily goal, achievements and stats, through the program.</summary>
public class MapTests
{
	/// <summary>From the main menu of a save with a day played to the map, the new-goal pop-up closed.</summary>
	const string ToMap = "wait 8; press MainMenuFrame DidPressDayPlus; press MainMenuFrame DidPressPlay; wait 10; press DailyRewardFrame DidPressBack; wait 2; ";
	const string Venue0 = "tap Map/VenueLocation0/MapVenue(Clone); wait 2; ";
	const string Venue1 = "tap Map/VenueLocation1/MapVenue(Clone); wait 2; ";

	static string SavePath(string dir)
	{
		return Path.Combine(dir, "persistent", "Saves", "save.dat");
	}

	static PlayerSaveData LoadSave(string dir)
	{
		using (FileStream file = File.OpenRead(SavePath(dir))) {
			return (PlayerSaveData)new BinaryFormatter().Deserialize(file);
		}
	}

	static void EditSave(string dir, Action<PlayerSaveData> edit)
	{
		PlayerSaveData save = LoadSave(dir);
		edit(save);
		using (FileStream file = File.Create(SavePath(dir))) {
			new BinaryFormatter().Serialize(file, save);
		}
	}

	/// <summary>A new data folder on a device that holds the account permission.</summary>
	static string NewDevice()
	{
		string dir = Harness.NewDataDir();
		Directory.CreateDirectory(Path.Combine(dir, "device"));
		File.WriteAllText(Path.Combine(dir, "device", "permissions.txt"), "GET_ACCOUNTS\n");
		return dir;
	}

	static string[] Screens(string output)
	{
		return output.Split("== scene").Skip(1).ToArray();
	}

	/// <summary>Runs offline, so the local save is the only copy.</summary>
	static string Play(string dir, string input)
	{
		return Harness.Play(dir, input, offline: "1");
	}

	[Fact]
	public void TheMapShowsTheVenuesTheCurrenciesAndALockedVenue()
	{
		string[] screens = Screens(Play(NewDevice(), ToMap + "screen; " + Venue1 + "screen; press VenueFrame DidPressBack; wait 2; screen"));
		Assert.Contains("frame MAPFRAME Shown\nframe COINFRAME Shown", screens[0]);
		Assert.Contains("text mapLabel: Starluck Tavern", screens[0]);
		Assert.Contains("text mapLabel: Ironboar Inn", screens[0]);
		Assert.Contains("text coinsText: 0", screens[0]);
		Assert.Contains("frame VENUEFRAME Shown", screens[1]);
		Assert.Contains("text nameText: Ironboar Inn", screens[1]);
		Assert.Contains("text lockedPanel: Play 30 days at the previous venue to unlock.", screens[1]);
		Assert.DoesNotContain("text playText", screens[1]);
		Assert.Contains("frame MAPFRAME Shown\nframe COINFRAME Shown", screens[2]);
	}

	[Fact]
	public void ChoosingAnUnlockedVenueStartsItsDayInTheGameScene()
	{
		string output = Play(NewDevice(), ToMap + Venue0 + "screen; press VenueFrame DidPressPlay; screen; wait 3");
		string[] screens = Screens(output);
		Assert.Contains("text nameText: Starluck Tavern", screens[0]);
		Assert.Contains("text playText: Play", screens[0]);
		Assert.Contains("loading screen", screens[1]);
		Assert.DoesNotContain("VENUEFRAME", screens[1]);
		Assert.Equal(3, output.Split("START LOADING").Length - 1);
	}

	[Fact]
	public void AVenueOpensForPurchaseAfterThirtyDaysAtTheOneBefore()
	{
		string dir = NewDevice();
		string days = string.Concat(Enumerable.Repeat("press MainMenuFrame DidPressDayPlus; ", 28));
		Play(dir, "wait 8; " + days + "press MainMenuFrame Save; wait 1");
		string[] screens = Screens(Play(dir, ToMap + Venue1 + "screen"));
		Assert.Contains("text lockedPanel", screens[0]);

		EditSave(dir, save => {
			save.EarnCoins(6000);
			save.EarnRubyGems(10);
			save.EarnSapphireGems(10);
		});
		screens = Screens(Play(dir, ToMap + Venue1 + "screen; press VenueFrame DidPressBuy; wait 1; screen"));
		Assert.Contains("text buyText: Buy", screens[0]);
		Assert.DoesNotContain("text lockedPanel", screens[0]);
		Assert.Contains("text playText: Play", screens[1]);
		PlayerSaveData saved = LoadSave(dir);
		Assert.Equal(2, saved.LevelForKey("VENUES_UNLOCKED"));
		Assert.Equal(1000f, saved.CurrentCoins);
	}
}
