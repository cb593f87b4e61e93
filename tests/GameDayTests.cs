using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

/// <summary>A day in a venue: its flow, serving drinks, refills, the boss and the pause.</summary>
public class GameDayTests
{
	// The Game scene from the menu; the first customer waits at the counter 10 s after it loads.
	const string Day = "wait 8; scene Game; wait 10; ";
	const string ServeFirst = "drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; drag WorkArea/Spot1/MixingCup(Clone) Walkers/Customer(Clone); wait 3; ";

	static PlayerSaveData LoadSave(string dir)
	{
		using (FileStream file = File.OpenRead(Path.Combine(dir, "persistent", "Saves", "save.dat"))) {
			return (PlayerSaveData)new BinaryFormatter().Deserialize(file);
		}
	}

	[Fact]
	public void ADayRunsFromPregameToEvaluationIsSavedAndLeadsBackToTheMap()
	{
		string dir = Harness.NewDataDir();
		string output = Harness.Play(dir, "wait 8; scene Game; wait 4; screen; wait 6; screen; " + ServeFirst
			+ "tap Tip(Clone); wait 100; screen; press EvalFrame DidPressBack; wait 3");

		int pregame = output.IndexOf("frame PREGAMEFRAME");
		Assert.True(pregame > 0);
		Assert.Contains("text DayText: Day 1", output);
		Assert.Contains("text GoalText: Serve 4 customers", output);
		int game = output.IndexOf("frame GAMEFRAME Shown", pregame);
		int eval = output.IndexOf("frame EVALFRAME Shown", game);
		Assert.True(game > 0 && eval > game);
		string result = output.Substring(eval);
		Assert.Contains("text DayText: Day 1 completed!", result);
		Assert.Contains("text ServedValue: 1", result);
		Assert.Contains("text EarningsValue: 10", result);
		Assert.Contains("text TipsValue: 3", result);
		Assert.Contains("text BalanceValue: 13", result);
		Assert.Contains("MapScene", result);

		PlayerSaveData save = LoadSave(dir);
		Assert.Equal(1, save.LevelForKey("VENUE0_DAYS"));
		Assert.Equal(13f, save.CurrentCoins);
	}

	[Fact]
	public void ADrinkMatchingTheOrderIsPaidAndTippedAndAWrongOneIsNot()
	{
		string output = Harness.Play(Harness.NewDataDir(), Day + ServeFirst + "screen; tap Tip(Clone); wait 3; screen; "
			+ "drag CupArea/Slot2/MixingCup(Clone) YellowDispenser; wait 3; drag WorkArea/Spot1/MixingCup(Clone) Walkers/Customer(Clone); wait 45; screen");

		string[] screens = output.Split("== scene");
		// Served and gone, the customer left coins on the counter that count only once tapped.
		Assert.Contains("text CoinText: 0", screens[screens.Length - 3]);
		Assert.Contains("text CustomerText: 1", screens[screens.Length - 3]);
		// The bill of 10 and a tip of ceil(0.25 x 10) = 3.
		Assert.Contains("text CoinText: 13", screens[screens.Length - 2]);
		// The yellow drink matched no order: nothing was paid, and its glass cost 2 when the
		// customer gave up.
		Assert.Contains("text CoinText: 11", screens[screens.Length - 1]);
		Assert.Contains("text CustomerText: 1", screens[screens.Length - 1]);
	}

	[Fact]
	public void AnEmptyDispenserIsRefilledForItsCostOnATap()
	{
		string dir = Harness.NewDataDir();
		string output = Harness.Play(dir, Day + "drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; "
			+ "drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 3; tap YellowDispenser; screen; "
			+ "tap RedDispenser; wait 1; screen; wait 3; screen; wait 100");

		string[] screens = output.Split("== scene");
		// Two pours empty it; a tap on a dispenser that is not empty does nothing.
		Assert.Contains("text RefillText(Clone): Tap to refill", screens[1]);
		Assert.Contains("text CoinText: 0", screens[1]);
		Assert.Contains("text RefillText(Clone): Refilling...", screens[2]);
		Assert.Contains("text Expense(Clone): -5", screens[2]);
		Assert.Contains("text CoinText: -5", screens[2]);
		Assert.DoesNotContain("RefillText", screens[3]);
		// Full again: the day ends with none of its stock used.
		Assert.Equal(0, LoadSave(dir).LevelForKey("RED_DISP_USED"));
	}

	[Fact]
	public void TheBossComesOnTheTenthDayWithTwoDrinksAndPaysDouble()
	{
		string dayPlus = string.Concat(System.Linq.Enumerable.Repeat("press MainMenuFrame DidPressDayPlus; ", 9));
		string output = Harness.Play(Harness.NewDataDir(), "wait 8; " + dayPlus + "scene Game; wait 4; screen; wait 6; "
			+ "drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 3; "
			+ "drag WorkArea/Spot1/MixingCup(Clone) Walkers/Boss(Clone); wait 8; tap Walkers/Customer(Clone); screen; "
			+ "drag WorkArea/Spot1/MixingCup(Clone) Walkers/Boss(Clone)/Cups/Cup1/ServingCup(Clone); wait 0.5; "
			+ "drag WorkArea/Spot2/MixingCup(Clone) Walkers/Boss(Clone)/Cups/Cup2/ServingCup(Clone); wait 3; tap Tip(Clone); wait 3; screen");

		string[] screens = output.Split("== scene");
		Assert.Contains("text DayText: Day 10", screens[1]);
		Assert.Contains("text GoalText: Serve the boss!", screens[1]);
		// With two glasses to fill the boss takes no loose cup, and while it stays no other
		// customer comes in.
		Assert.DoesNotContain("Nothing named WorkArea", output);
		Assert.Contains("Nothing named Walkers/Customer(Clone) on screen", screens[1]);
		Assert.Contains("text CustomerText: 0", screens[2]);
		// Twice the bill of 20, and a tip of ceil(0.25 x 40) = 10.
		Assert.Contains("text CoinText: 50", screens[3]);
		Assert.Contains("text CustomerText: 1", screens[3]);
	}

	[Fact]
	public void PauseFreezesTheDayAndResumesRestartsOrExits()
	{
		string dir = Harness.NewDataDir();
		string output = Harness.Play(dir, Day + "back; wait 1; screen; wait 200; back; wait 1; screen; "
			+ "press GameFrame DidPause; wait 1; press PauseFrame DidPressRestart; wait 4; screen; wait 7; "
			+ "press GameFrame DidPause; wait 1; press PauseFrame DidPressExit; wait 3");

		string[] screens = output.Split("== scene");
		Assert.Contains("frame PAUSEFRAME Shown\nframe GAMEFRAME Shown", screens[1]);
		// 200 s under the pause and the day is still on.
		Assert.Contains("frame GAMEFRAME Shown", screens[2]);
		Assert.DoesNotContain("PAUSEFRAME", screens[2]);
		Assert.Contains("frame PREGAMEFRAME", screens[3]);
		Assert.Contains("text DayText: Day 1", screens[3]);
		Assert.Contains("MapScene", screens[3]);
		Assert.Equal(1, LoadSave(dir).LevelForKey("SHOW_LEVEL_AD"));
	}
}
