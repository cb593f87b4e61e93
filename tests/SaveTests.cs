/*
 * Checks saving through restarts, a truncated settings file, an old binary save written the way
 * the phone build names its types, the cloud copy, and offline play. Most tests run the program on
 * a data directory and read its files back. The last test calls the save migration directly on a
 * save held in memory.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Saving, restoring, the old format and the cloud copy, through the program.</summary>
public class SaveTests
{
	[Fact]
	public void ProgressIsSavedAndRestoredAfterARestart()
	{
		string dir = Harness.NewDataDir();
		// A finished day and a save write both the settings file and the session file.
		Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressDayPlus; press MainMenuFrame Save");
		Assert.True(File.Exists(Harness.Persistent(dir, "phoneSettings.dat")));
		Assert.True(File.Exists(Harness.Persistent(dir, "sessionData.dat")));

		string output = Harness.Play(dir, Harness.Menu + "screen");
		Assert.Contains("text textUI: Finished Days: 1", output);

		// Settings cut short by an interrupted write give way to the default settings.
		string settings = Harness.Persistent(dir, "phoneSettings.dat");
		// Keeps only the first 20 bytes of the settings file. The finished day comes from the
		// session file, so it still shows, and the broken settings must not raise an exception.
		File.WriteAllBytes(settings, File.ReadAllBytes(settings)[..20]);
		output = Harness.Play(dir, Harness.Menu + "screen");
		Assert.Contains("text textUI: Finished Days: 1", output);
		Assert.DoesNotContain("Exception", output);
	}

	/// <summary>Names the game's types as the phone's Unity build does.</summary>
	class PhoneBuild : SerializationBinder
	{
		/// <summary>
		/// For types from the game's assembly, writes the assembly name the phone build uses. The
		/// type name set to null keeps the formatter's own type name.
		/// </summary>
		public override void BindToName(Type type, out string assemblyName, out string typeName)
		{
			assemblyName = type.Assembly == typeof(PlayerData).Assembly ? "Assembly-CSharp, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null" : null;
			typeName = null;
		}

		/// <summary>
		/// Only used for writing, so no type is resolved here and the formatter falls back to its
		/// own binding.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName)
		{
			return null;
		}
	}

	[Fact]
	public void AnOldSaveIsMigratedAndRemoved()
	{
		string dir = Harness.NewDataDir();
		Directory.CreateDirectory(Path.Combine(dir, "persistent"));
		// Builds a version-2 save whose goal counter is kept under a plain key; the migration
		// moves it to a stats key.
		var old = new PlayerData();
		old.SetKeyValue("VENUE0_DAYS", 4);
		old.SetKeyValue("SAVEFILE_VERSION", 2);
		old.SetKeyValue("VENUE0_GOAL1", 3);
		old.EarnCoins(500);
		var shop = new ShopDisplayData();
		shop.shownItems["ITEM"] = 1;
		var formatter = new BinaryFormatter { Binder = new PhoneBuild() };
		using (FileStream file = File.Create(Harness.Persistent(dir, "playerInfo.dat"))) {
			formatter.Serialize(file, old);
		}
		using (FileStream file = File.Create(Harness.Persistent(dir, "shopDisplayData.dat"))) {
			formatter.Serialize(file, shop);
		}

		string output = Harness.Play(dir, Harness.Menu + "screen");
		Assert.Contains("text textUI: Finished Days: 4", output);
		// Once their contents are taken over, both old files are deleted.
		Assert.False(File.Exists(Harness.Persistent(dir, "playerInfo.dat")));
		Assert.False(File.Exists(Harness.Persistent(dir, "shopDisplayData.dat")));

		PlayerSaveData saved = Harness.LoadSave(dir);
		Assert.Equal(500f, saved.CurrentCoins);
		// The migration brings the version from 2 up to 5.
		Assert.Equal(5, saved.LevelForKey("SAVEFILE_VERSION"));
		Assert.Equal(3, saved.GetStatInt("VENUE0_STATS_GOAL1"));
	}

	[Fact]
	public void TheCloudCopyIsUploadedAndANewerOneReplacesUnchangedLocalData()
	{
		string dir = Harness.NewDataDir();
		Harness.Play(dir, Harness.Menu);
		// The uploaded player record holds the save as a JSON string under Data.Values.Value, next
		// to a data version and a code.
		JObject uploaded = Harness.CloudPlayer(dir);
		Assert.Contains("VENUE0_DAYS", (string)uploaded["Data"]["Values"]["Value"]);
		Assert.Equal(1, (int)uploaded["DataVersion"]);
		Assert.NotNull(uploaded["Data"]["Code"]);

		// Raises the days inside that string from 0 to 7 and the version to 2, so the cloud copy
		// is newer than the unchanged local save and replaces it on the next run.
		Harness.EditCloud(dir, (title, player) => {
			player["Data"]["Values"]["Value"] = ((string)player["Data"]["Values"]["Value"]).Replace("\"VENUE0_DAYS\":0", "\"VENUE0_DAYS\":7");
			player["DataVersion"] = 2;
		});

		string output = Harness.Play(dir, Harness.Menu + "screen");
		Assert.Contains("text textUI: Finished Days: 7", output);
		Assert.Equal(7, Harness.LoadSave(dir).LevelForKey("VENUE0_DAYS"));
	}

	[Fact]
	public void OfflinePlayIsSavedLocallyAndUploadedOnceOnline()
	{
		string dir = Harness.NewDataDir();
		// Offline, the day is saved only on disk and no title file is created.
		string output = Harness.Play(dir, Harness.Menu + "press MainMenuFrame DidPressDayPlus; press MainMenuFrame Save; screen", offline: "1");
		Assert.Contains("frame MAINMENUFRAME Shown", output);
		Assert.False(File.Exists(Harness.TitlePath(dir)));
		Assert.Equal(1, Harness.LoadSave(dir).LevelForKey("VENUE0_DAYS"));

		// The next run online uploads the day and marks the save as synced.
		Harness.Play(dir, Harness.Menu);
		Assert.Contains("\"VENUE0_DAYS\":1", Harness.CloudValues(dir));
		Assert.True(Harness.LoadSave(dir).IsSynced);
	}

	[Fact]
	public void MigrationTrimsDailyStatsToAWeekAndUnlocksTheOrangeFill()
	{
		var save = new PlayerSaveData();
		save.SetKeyValue("SAVEFILE_VERSION", 3);
		save.SetKeyValue("ORANGE_FILL_UNLOCK", 0);
		// Nine daily values are more than a week, so the migration keeps only the last seven and
		// drops 1 and 2; a string with two values is left as it is.
		save.SetStringValueForKey("VENUE0_STATS_DAILY_COINS", "1/2/3/4/5/6/7/8/9");
		save.SetStringValueForKey("STATS_DAILY_GOODS", "1/2");

		save.SaveFileMigration();

		Assert.Equal("3/4/5/6/7/8/9", save.GetStringValueForKey("VENUE0_STATS_DAILY_COINS"));
		Assert.Equal("1/2", save.GetStringValueForKey("STATS_DAILY_GOODS"));
		Assert.Equal(1, save.LevelForKey("ORANGE_FILL_UNLOCK"));
		Assert.Equal(5, save.LevelForKey("SAVEFILE_VERSION"));
	}
}
