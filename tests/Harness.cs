using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the program as `dotnet run --project start` does, with input lines, in a data folder of
/// its own; or resets the engine for a test that builds objects itself.
/// </summary>
public static class Harness
{
	public static string NewDataDir()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>The main menu, once the splash and the loading screen are past.</summary>
	public const string Menu = "wait 8; ";
	/// <summary>From the main menu of a save with a day played to the map, the new-goal pop-up closed.</summary>
	public const string ToMap = Menu + "press MainMenuFrame DidPressDayPlus; " + PlayToMap;
	/// <summary>Play, from the main menu of a save with days played: the map, the new-goal pop-up closed.</summary>
	public const string PlayToMap = "press MainMenuFrame DidPressPlay; wait 10; press DailyRewardFrame DidPressBack; wait 2; ";
	/// <summary>Venue 0 on the map, then its day; the route of a new save goes through the comics.</summary>
	public const string Venue0Day = "tap Map/VenueLocation0/MapVenue(Clone); wait 2; press VenueFrame DidPressPlay; ";
	/// <summary>From the main menu of a new save through the comics to the map, on the first day.</summary>
	public const string FirstMap = Menu + "press MainMenuFrame DidPressPlay; wait 8; press PPFrameManager NavigateToScene MapScene; wait 10; "
		+ "press DailyRewardFrame DidPressBack; wait 2; ";
	public const string ToDay = FirstMap + Venue0Day;
	/// <summary>The menu's day button pressed for each day: it adds a day played and runs the unlock list.</summary>
	public static string DaysPlayed(int days)
	{
		return string.Concat(Enumerable.Repeat("press MainMenuFrame DidPressDayPlus; ", days));
	}

	/// <summary>From the main menu, the days played, then venue 0's day.</summary>
	public static string DayAfter(int days)
	{
		return Menu + DaysPlayed(days) + PlayToMap + Venue0Day;
	}

	/// <summary>A snack cooked in the grill's first slot.</summary>
	public const string Snack = "Grill/SnackMaker1/Slot1/Snack(Clone)";

	/// <summary>Where a serve takes each add-on and rune from.</summary>
	static readonly Dictionary<string, string> Makers = new Dictionary<string, string> {
		{ "HERBS", "GarnishSack1" }, { "HONEY", "CondimentJar1" }, { "FIRE_RUNE", "RuneManager/RuneSlot1/RuneSpawner(Clone)" } };

	/// <summary>The first of the names that stands on screen, once one does.</summary>
	static string Found(params string[] names)
	{
		string found = null;
		Until(() => (found = names.FirstOrDefault(name => GameObject.Find(name) != null)) != null);
		return found;
	}

	/// <summary>
	/// Serves a customer the first item its bubble shows, read as `screen` prints it: a snack cooked
	/// and topped, or a drink poured at its colour's dispenser (refilled when empty) and topped.
	/// </summary>
	public static void Serve(Customer customer)
	{
		Until(() => Driver.Order(customer) != null);
		customer.name = "Serving";
		string[] item = Driver.Order(customer).Split(", ")[0].Split(" + ");
		bool snack = item[0].StartsWith("snack");
		string target = snack ? Snack : "Walkers/Serving/Cups/Cup1/ServingCup(Clone)";
		if (snack) {
			Run("tap Grill/SnackMaker1; wait 3.5");
		} else {
			string dispenser = item[0].Split(' ')[2] + "Dispenser";
			string slot = Found("CupArea/Slot1/MixingCup(Clone)", "CupArea/Slot2/MixingCup(Clone)");
			Cup cup = GameObject.Find(slot).GetComponent<Cup>();
			Run("drag " + slot + " " + dispenser + "; wait 3");
			if (cup.FillData == null) {
				Run("tap " + dispenser + "; wait 4; drag " + slot + " " + dispenser + "; wait 3");
			}
			Run("drag WorkArea/" + cup.transform.parent.name + "/MixingCup(Clone) Walkers/Serving");
		}
		foreach (string addOn in item.Skip(1)) {
			Run("drag " + Makers[addOn] + " " + target);
		}
		if (snack) {
			Run("drag " + target + " Walkers/Serving");
		}
		customer.name = "Served";
	}

	public const string ServeRed = "drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; drag WorkArea/Spot1/MixingCup(Clone) Walkers/Customer(Clone); ";
	public const string ServeFirst = ServeRed + "wait 3; ";

	/// <summary>A new data folder on a device that already holds the account permission.</summary>
	public static string GrantedDataDir()
	{
		string dir = NewDataDir();
		Directory.CreateDirectory(Path.Combine(dir, "device"));
		File.WriteAllText(Path.Combine(dir, "device", "permissions.txt"), "GET_ACCOUNTS\n");
		return dir;
	}

	/// <summary>A device holding the account permission, with a save made offline at the main menu after the lines and then changed by the edit.</summary>
	public static string SaveWith(string lines, Action<PlayerSaveData> edit)
	{
		string dir = GrantedDataDir();
		Play(dir, Menu + lines + "press MainMenuFrame Save; wait 1", offline: "1");
		EditSave(dir, edit);
		return dir;
	}

	public static string Persistent(string dir, string file)
	{
		return Path.Combine(dir, "persistent", file);
	}

	/// <summary>Reads a file the game wrote with BinaryFormatter.</summary>
	public static T Load<T>(string dir, string file)
	{
		using (FileStream stream = File.OpenRead(Persistent(dir, file))) {
			return (T)new BinaryFormatter().Deserialize(stream);
		}
	}

	public static PlayerSaveData LoadSave(string dir)
	{
		return Load<PlayerSaveData>(dir, "Saves/save.dat");
	}

	/// <summary>Changes the local save between two runs.</summary>
	public static void EditSave(string dir, Action<PlayerSaveData> edit)
	{
		PlayerSaveData save = LoadSave(dir);
		edit(save);
		using (FileStream file = File.Create(Persistent(dir, "Saves/save.dat"))) {
			new BinaryFormatter().Serialize(file, save);
		}
	}

	/// <summary>The stand-in server's file.</summary>
	public static string TitlePath(string dir)
	{
		return Path.Combine(dir, "playfab", "title.json");
	}

	static JObject FirstPlayer(JObject title)
	{
		return (JObject)((JProperty)title["Players"].First).Value;
	}

	/// <summary>The stand-in server's record of the first player.</summary>
	public static JObject CloudPlayer(string dir)
	{
		return FirstPlayer(JObject.Parse(File.ReadAllText(TitlePath(dir))));
	}

	/// <summary>Edits the stand-in server's records and its first player's.</summary>
	public static void EditCloud(string dir, Action<JObject, JObject> edit)
	{
		JObject title = JObject.Parse(File.ReadAllText(TitlePath(dir)));
		edit(title, FirstPlayer(title));
		File.WriteAllText(TitlePath(dir), title.ToString());
	}

	/// <summary>The first player's cloud values.</summary>
	public static string CloudValues(string dir)
	{
		return (string)CloudPlayer(dir)["Data"]["Values"]["Value"];
	}

	/// <summary>Runs the start with the input lines, on a device set to the region if one is given; returns what it printed.</summary>
	public static string Play(string dataDir, string input, string offline = null, string region = null)
	{
		var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Start.dll")) {
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			UseShellExecute = false,
		};
		info.Environment["GAME_DATA_DIR"] = dataDir;
		if (offline != null) {
			info.Environment["GAME_OFFLINE"] = offline;
		}
		if (region != null) {
			info.Environment["LC_ALL"] = region;
		}
		using (Process process = Process.Start(info)) {
			process.StandardInput.Write(input.Replace("; ", "\n") + "\nquit\n");
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			string errors = process.StandardError.ReadToEnd();
			Assert.True(process.WaitForExit(120000), "the program did not end");
			return output + errors;
		}
	}

	/// <summary>What the program printed at each `screen` line.</summary>
	public static string[] Screens(string output)
	{
		return output.Split("== scene").Skip(1).ToArray();
	}

	/// <summary>A clean engine in this process, with its data in a folder of its own.</summary>
	public static void ResetEngine()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", GrantedDataDir());
		PlayerLoop.Reset();
	}

	/// <summary>Runs the input lines in this process; what they print goes to the output, if one is given.</summary>
	public static void Run(string lines, TextWriter output = null)
	{
		foreach (string line in lines.Split("; ")) {
			new Driver(output ?? TextWriter.Null).Execute(line);
		}
	}

	/// <summary>The program in this process past the input lines; an edit changes the save at the main menu first.</summary>
	public static void Open(string lines, Action<PlayerSaveData> edit = null)
	{
		ResetEngine();
		new Driver(TextWriter.Null).Launch();
		if (edit != null) {
			Run("wait 8");
			edit(PlayerSaveData.Instance);
		}
		Run(lines);
	}

	/// <summary>Runs the game until the condition holds (at most a minute).</summary>
	public static void Until(Func<bool> condition)
	{
		for (int i = 0; i < 600 && !condition(); i++) {
			Run("wait 0.1");
		}
	}

	/// <summary>Plays the day until the condition holds, restarting it every 40 s, as a player waits for what comes only now and then.</summary>
	public static void UntilInADay(Func<bool> condition)
	{
		for (int t = 1; t <= 8000 && !condition(); t++) {
			Run(t % 400 == 0 ? "press GameFrame DidPause; wait 1; press PauseFrame DidPressRestart; wait 4" : "wait 0.1");
		}
	}

	/// <summary>The share of the day's clock that the seconds of play take.</summary>
	public static float ClockSpent(float seconds)
	{
		UnityEngine.UI.Image clock = UnityEngine.Object.FindObjectOfType<TimePanel>().GetComponent<UnityEngine.UI.Image>();
		float before = clock.fillAmount;
		Run("wait " + seconds);
		return before - clock.fillAmount;
	}

	/// <summary>The text of the named Text, or null when nothing has that name.</summary>
	public static string Text(string name)
	{
		GameObject found = GameObject.Find(name);
		return found == null ? null : found.GetComponent<UnityEngine.UI.Text>().text;
	}
}
