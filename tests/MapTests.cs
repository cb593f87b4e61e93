/*
 * Drives the game through Harness with scripts of taps, presses and waits, then checks the dumped
 * screens, the log output and the save left on disk for the map, its venues, the daily goal,
 * achievements and stats. Each test gets its own data directory from GrantedDataDir. Several tests
 * run the program more than once on that directory and change the save with EditSave between runs,
 * so later runs start from the edited progress. Most runs pass offline "1"; the ad run in the
 * daily-goal test leaves it out.
 */
using System;
using System.Globalization;
using System.Linq;
using Xunit;

/// <summary>The map hub, its venues and the daily goal, achievements and stats, through the program.</summary>
public class MapTests
{
	/// <summary>
	/// Taps the venue at the first map location and waits for its frame; Venue1 does the same for
	/// the second location, which the first test shows as locked.
	/// </summary>
	const string Venue0 = "tap Map/VenueLocation0/MapVenue(Clone); wait 2; ";
	const string Venue1 = "tap Map/VenueLocation1/MapVenue(Clone); wait 2; ";

	[Fact]
	public void TheMapShowsTheVenuesTheCurrenciesAndALockedVenue()
	{
		// The three `screen` commands give three dumps in order: the map, the venue frame, and the
		// map again after Back.
		string[] screens = Harness.Screens(Harness.Play(Harness.GrantedDataDir(), Harness.ToMap + "screen; " + Venue1 + "screen; press VenueFrame DidPressBack; wait 2; screen", offline: "1"));
		Assert.Contains("frame MAPFRAME Shown\nframe COINFRAME Shown", screens[0]);
		Assert.Contains("text mapLabel: Starluck Tavern", screens[0]);
		Assert.Contains("text mapLabel: Ironboar Inn", screens[0]);
		Assert.Contains("text coinsText: 0", screens[0]);
		Assert.Contains("frame VENUEFRAME Shown", screens[1]);
		Assert.Contains("text nameText: Ironboar Inn", screens[1]);
		Assert.Contains("text lockedPanel: Play 30 days at the previous venue to unlock.", screens[1]);
		// A locked venue shows its lock text in place of a Play button.
		Assert.DoesNotContain("text playText", screens[1]);
		Assert.Contains("frame MAPFRAME Shown\nframe COINFRAME Shown", screens[2]);
	}

	[Fact]
	public void ChoosingAnUnlockedVenueStartsItsDayInTheGameScene()
	{
		// screens[1] is taken right after Play is pressed, while the loading screen covers the
		// scene and the venue frame is gone.
		string output = Harness.Play(Harness.GrantedDataDir(), Harness.ToMap + Venue0 + "screen; press VenueFrame DidPressPlay; screen; wait 3", offline: "1");
		string[] screens = Harness.Screens(output);
		Assert.Contains("text nameText: Starluck Tavern", screens[0]);
		Assert.Contains("text playText: Play", screens[0]);
		Assert.Contains("loading screen", screens[1]);
		Assert.DoesNotContain("VENUEFRAME", screens[1]);
		// Splitting on the marker gives one more piece than there are markers, so three loads give
		// four pieces and 4 - 1 = 3.
		Assert.Equal(3, output.Split("START LOADING").Length - 1);
	}

	[Fact]
	public void AVenueOpensForPurchaseAfterThirtyDaysAtTheOneBefore()
	{
		string dir = Harness.GrantedDataDir();
		// Plays 28 days and saves them before the venue is checked again.
		string days = Harness.DaysPlayed(28);
		Harness.Play(dir, "wait 8; " + days + "press MainMenuFrame Save; wait 1", offline: "1");
		string[] screens = Harness.Screens(Harness.Play(dir, Harness.ToMap + Venue1 + "screen", offline: "1"));
		// After those 28 days the second venue still shows its lock.
		Assert.Contains("text lockedPanel", screens[0]);

		Harness.EditSave(dir, save => {
			save.EarnCoins(6000);
			save.EarnRubyGems(10);
			save.EarnSapphireGems(10);
		});
		// A fresh run over the edited save shows Buy; pressing it turns the frame's button into
		// Play.
		screens = Harness.Screens(Harness.Play(dir, Harness.ToMap + Venue1 + "screen; press VenueFrame DidPressBuy; wait 1; screen", offline: "1"));
		Assert.Contains("text buyText: Buy", screens[0]);
		Assert.DoesNotContain("text lockedPanel", screens[0]);
		Assert.Contains("text playText: Play", screens[1]);
		PlayerSaveData saved = Harness.LoadSave(dir);
		Assert.Equal(2, saved.LevelForKey("VENUES_UNLOCKED"));
		// Of the 6000 coins granted by EditSave, 1000 are left after the purchase.
		Assert.Equal(1000f, saved.CurrentCoins);
	}

	[Fact]
	public void ADailyGoalIsSetWithRemindersAndItsRewardIsClaimedAndDoubledByAnAd()
	{
		string dir = Harness.GrantedDataDir();
		// Putting `screen` where ToMap presses Back on the daily frame keeps that frame open, so
		// its prize and day appear in the output.
		string output = Harness.Play(dir, Harness.ToMap.Replace("press DailyRewardFrame DidPressBack; ", "screen; "), offline: "1");
		// The delays are 86400 s = 24 h for the new goal and 72000 s = 20 h for the almost-up
		// reminder.
		Assert.Contains("Notification 1 scheduled in 86400 s: TalnoRa: A new daily goal is waiting for you!", output);
		Assert.Contains("Notification 2 scheduled in 72000 s: TalnoRa: Your daily goal is almost up!", output);
		Assert.Contains("frame DAILYREWARDFRAME Shown", output);
		Assert.Contains("text prizeText: 100", output);
		Assert.Contains("text dayText: Day 30", output);

		// Progress of 2000 counts as a finished goal on the next run, which shows the complete
		// frame in place of the daily frame.
		Harness.EditSave(dir, save => save.SetKeyValue("DAILY_GOAL_PROGRESS", 2000));
		// The Back press and its wait are replaced by a screen, the ad press and a second screen,
		// so screens[0] is the complete frame and screens[1] follows the ad.
		output = Harness.Play(dir, Harness.ToMap.Replace("press DailyRewardFrame DidPressBack; wait 2; ", "screen; press DailyRewardCompleteFrame DidPressWatchAd; wait 2; screen"));
		string[] screens = Harness.Screens(output);
		// Finishing the goal cancels the 20 h reminder, which is no longer needed.
		Assert.Contains("Notification 2 cancelled", output);
		Assert.Contains("frame DAILYREWARDCOMPLETEFRAME Shown", screens[0]);
		Assert.Contains("text rewardText: You earned 100 coins!", screens[0]);
		Assert.Contains("text getRewardsText: Collect", screens[1]);
		PlayerSaveData saved = Harness.LoadSave(dir);
		// The reward of 100 doubled by the ad gives 200 coins.
		Assert.Equal(200f, saved.CurrentCoins);
		Assert.Equal(1, saved.LevelForKey("DAILY_GOAL_DONE"));
	}

	[Fact]
	public void ACompletedAchievementIsClaimedOnceForItsReward()
	{
		string dir = Harness.GrantedDataDir();
		Harness.Play(dir, Harness.ToMap, offline: "1");
		// Fifty drinks served is enough for one achievement, so the next run opens with a badge
		// count of 1.
		Harness.EditSave(dir, save => save.IncrementStat("STATS_DRINKS_SERVED_KEY", 50));
		string output = Harness.Play(dir, Harness.ToMap + "screen; press MapFrame DidPressAchievements; wait 2; screen; "
			+ "press AchievementsItem DidPressClaim; wait 2; screen; press AchievementsFrame ShowGameCenter; press AchievementsFrame DidPressBack; wait 2; screen", offline: "1");
		string[] screens = Harness.Screens(output);
		Assert.Contains("text achvNotifText: 1", screens[0]);
		Assert.Contains("frame ACHIEVEMENTSFRAME Shown", screens[1]);
		Assert.Contains("text name: Barkeep", screens[1]);
		Assert.Contains("text name: Crowd Pleaser", screens[1]);
		Assert.Contains("text checkIcon: Claimed", screens[2]);
		Assert.Contains("Social: achievements UI shown and closed", output);
		// Once the only finished achievement is claimed, the badge is gone from the map.
		Assert.DoesNotContain("achvNotifText", screens[3]);
		PlayerSaveData saved = Harness.LoadSave(dir);
		Assert.Equal(1, saved.GetAchievementLevel("SERVE_50_DRINKS"));
		// The other achievement listed stays unclaimed; only the finished one pays out.
		Assert.Equal(0, saved.GetAchievementLevel("HAPPY_100"));
		// The 500 coins are that claim's reward.
		Assert.Equal(500f, saved.CurrentCoins);
	}

	[Fact]
	public void TheStatsShowTheVenuesNumbersAndTheInfoFrameOpensFromTheCoinBar()
	{
		string dir = Harness.GrantedDataDir();
		Harness.Play(dir, Harness.ToMap, offline: "1");
		// Daily stats are stored as one string with values split by '/', so "120/340" fills the
		// first two daily amount fields.
		Harness.EditSave(dir, save => save.SetStringValueForKey("VENUE0_STATS_DAILY_COINS", "120/340"));
		string output = Harness.Play(dir, Harness.ToMap + "press MapFrame DidPressStatistics; wait 2; screen; press StatsFrame DidPressBack; wait 2; "
			+ "press CoinFrame DidPressEasterEggsInfo; wait 2; screen; press EventDropsInfoFrame DidPressBack; wait 2; screen", offline: "1");
		string[] screens = Harness.Screens(output);
		Assert.Contains("frame STATSFRAME Shown", screens[0]);
		Assert.Contains("text categoryText: Days played\ntext scoreText: 2", screens[0]);
		Assert.Contains("text dailyAmount0: 120", screens[0]);
		Assert.Contains("text dailyAmount1: 340", screens[0]);
		Assert.Contains("frame EVENTDROPSINFOFRAME Shown", screens[1]);
		Assert.Contains("text infoText: Collect event drops", screens[1]);
		Assert.Contains("frame MAPFRAME Shown\nframe COINFRAME Shown", screens[2]);
	}

	[Fact]
	public void ANewDailyGoalOnlyNeedsTheVenuesOpenAndTheStreakGrowsOnlyOnADoneGoalWithinTwoDays()
	{
		Harness.ResetEngine();
		DailyTaskList tasks = UnityEngine.Resources.Load<DailyTaskList>("DailyTaskList");
		// Forty draws for one venue, made distinct and sorted, give exactly two task kinds, so no
		// task that needs a second venue can be drawn.
		var oneVenue = Enumerable.Range(0, 40).Select(i => tasks.GetRandomDailyTask(1)).Distinct().OrderBy(k => k);
		Assert.Equal(new[] { "HAPPY_CUSTOMERS", "SERVE_DRINKS" }, oneVenue);
		// With two venues open, the coin task turns up among forty draws.
		Assert.Contains("EARN_COINS", Enumerable.Range(0, 40).Select(i => tasks.GetRandomDailyTask(2)));

		string dir = Harness.GrantedDataDir();
		Harness.Play(dir, Harness.ToMap, offline: "1");
		// Writes the done flag, the streak and a goal start some hours in the past, in the current
		// culture's default date format, then plays to the map and returns the streak the game
		// saved.
		int Streak(bool done, int streak, int hoursAgo) {
			Harness.EditSave(dir, save => {
				save.SetKeyValue("DAILY_GOAL_DONE", done ? 1 : 0);
				save.SetKeyValue("DAILY_GOAL_STREAK", streak);
				save.SetStringValueForKey("DAILY_GOAL_START", DateTime.Now.AddHours(-hoursAgo).ToString());
			});
			Harness.Play(dir, Harness.ToMap, offline: "1");
			return Harness.LoadSave(dir).LevelForKey("DAILY_GOAL_STREAK");
		}
		// Ten hours in, the goal is still running and the streak stays at 3.
		Assert.Equal(3, Streak(true, 3, 10));
		// After 30 h a done goal raises 3 to 4, and the new goal that replaces it clears the done
		// flag.
		Assert.Equal(4, Streak(true, 3, 30));
		Assert.Equal(0, Harness.LoadSave(dir).LevelForKey("DAILY_GOAL_DONE"));
		// An unfinished goal ends the streak.
		Assert.Equal(0, Streak(false, 3, 30));
		// After 50 h, more than two days, even a done goal starts the streak over.
		Assert.Equal(0, Streak(true, 3, 50));
		// A streak of 29 that would reach 30 goes back to 0.
		Assert.Equal(0, Streak(true, 29, 30));
		// A start saved in another region's format, as on a device whose region changed, starts the streak over.
		Harness.EditSave(dir, save => {
			save.SetKeyValue("DAILY_GOAL_STREAK", 3);
			save.SetStringValueForKey("DAILY_GOAL_START", new DateTime(2026, 1, 20, 10, 0, 0).ToString(CultureInfo.GetCultureInfo("de-DE")));
		});
		// The start string in another culture's format must not throw; the game falls back to a
		// streak of 0.
		Assert.DoesNotContain("Exception", Harness.Play(dir, Harness.ToMap, offline: "1"));
		Assert.Equal(0, Harness.LoadSave(dir).LevelForKey("DAILY_GOAL_STREAK"));
	}
}
