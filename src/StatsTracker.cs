using System;
using System.Collections;
using System.Text;
using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Turns the numbers a day wrote into lasting stats, goal progress and platform reports.
/// Lifetime stats are the whole-number day values, each added to the stat "STATS_" + day key
/// (money has its whole-number copies TIPS_KEY_INT and TOTAL_EARNINGS). A venue goal adds the day
/// value named by its conditionKey to the stat named by its key.
/// </summary>
public static class StatsTracker
{
	private const string STAT_PREFIX = "STATS_";
	private const char ESCAPE = '~';

	/// <summary>
	/// Stat-key parts and the letter each is written as after the escape when compressed; where
	/// parts overlap the longest one is used.
	/// </summary>
	private static readonly string[] keyParts = {
		"STATS_", "VENUE", "_SOLD_KEY", "_USED_KEY", "_SERVED_KEY", "_ANGRY_KEY", "_KEY",
		"CUSTOMERS_", "COMPONENT", "CONDIMENT", "GARNISH", "BOOSTER", "DISPENSER", "COLOR",
		"LAYER", "_POTIONS", "MIX", "RUNE", "SNACKS_", "DRINKS_", "GOODS_", "SATISFACTION",
		"EARNINGS", "TOTAL_", "DAILY_", "GOAL", "DAY", "COMPLETE", "WASTED", "SCROLL",
		"GOBLIN", "THIEF", "KICKED", "EVIL_EYE", "CHRISTMAS_GIFT", "EMBLEMS_", "LONGEST_",
		"MINUTES", "CURRENT_", "TIME", "COINS_", "SPENT_", "UPGRADES", "_TO_"
	};
	private const string partCodes = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

	/// <summary>
	/// The mean over the goals of how far each got (capped at 1); 0 without goals.
	/// </summary>
	public static float GetVenueGoalsProgress(VenueGoal[] goals) {
		if (goals.Length == 0) {
			return 0f;
		}
		float total = 0f;
		foreach (VenueGoal goal in goals) {
			total += GoalProgress(goal);
		}
		return total / goals.Length;
	}

	public static void AddToStats(DataTable dayData) {
		foreach (DictionaryEntry entry in dayData.Entries()) {
			if (entry.Value is int) {
				PlayerSaveData.Instance.IncrementStat(STAT_PREFIX + entry.Key, (int)entry.Value);
			}
		}

		float sessionTime = SessionData.Instance.FloatForKey("STATS_CURRENT_TIME") + dayData.FloatForKey("DAY_TIME_KEY");
		SessionData.Instance.SetFloatValue("STATS_CURRENT_TIME", sessionTime);
		int sessionMinutes = (int)(sessionTime / 60f);
		if (sessionMinutes > PlayerSaveData.Instance.GetStatInt("STATS_LONGEST_MINUTES")) {
			PlayerSaveData.Instance.SetStatValue("STATS_LONGEST_MINUTES", sessionMinutes);
		}
	}

	/// <summary>
	/// Adds the day's share to each goal and records how many goals of the current venue are
	/// reached in VENUE{n}_STATS_GOALS_DONE.
	/// </summary>
	public static void TrackVenueGoals(DataTable dayData, VenueGoal[] goals) {
		Hashtable values = dayData.Entries();
		int done = 0;
		foreach (VenueGoal goal in goals) {
			float amount = NumberFor(values, goal.conditionKey);
			if (amount != 0f) {
				PlayerSaveData.Instance.IncrementStatFloat(goal.key, amount);
			}
			if (GoalProgress(goal) >= 1f) {
				done++;
			}
		}
		int venue = PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE");
		PlayerSaveData.Instance.SetStatValue("VENUE" + venue + "_STATS_GOALS_DONE", done);
	}

	/// <summary>
	/// Adds the day value the task tracks to DAILY_GOAL_PROGRESS; an unknown task adds nothing.
	/// </summary>
	public static void TrackDailyGoals(DataTable dayData, DailyTaskData task) {
		if (task == null) {
			return;
		}
		int amount = (int)NumberFor(dayData.Entries(), task.dayDataTracked);
		if (amount != 0) {
			PlayerSaveData.Instance.IncrementKey("DAILY_GOAL_PROGRESS", amount);
		}
	}

	/// <summary>
	/// Sends each achievement's progress (percent of amountRequired reached by its stat) to the
	/// platform.
	/// </summary>
	public static void ReportAchievements(AchievementsData[] achievements) {
		foreach (AchievementsData achievement in achievements) {
			string id = PlatformId(achievement.storeId, achievement.googlePlayId);
			if (string.IsNullOrEmpty(id)) {
				continue;
			}
			float reached = achievement.amountRequired > 0f ? PlayerSaveData.Instance.GetStatInt(achievement.conditionKey) / achievement.amountRequired : 1f;
			Social.ReportProgress(id, Mathf.Clamp01(reached) * 100.0, DidReport);
		}
	}

	public static void ReportLeaderboards(LeaderboardData leaderboard, int score) {
		string id = PlatformId(leaderboard.storeId, leaderboard.googlePlayId);
		if (!string.IsNullOrEmpty(id)) {
			Social.ReportScore(score, id, DidReport);
		}
	}

	/// <summary>
	/// Play Games events count up by the day value of their stat; other platforms have none.
	/// </summary>
	public static void ReportEvents(GoogleEventData[] events, DataTable dayData) {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}
		Hashtable values = dayData.Entries();
		foreach (GoogleEventData googleEvent in events) {
			int steps = (int)NumberFor(values, googleEvent.statKeyUsed);
			if (steps > 0 && !string.IsNullOrEmpty(googleEvent.googlePlayId)) {
				PlayGamesPlatform.Instance.Events.IncrementEvent(googleEvent.googlePlayId, (uint)steps);
			}
		}
	}

	/// <summary>
	/// Starts a new play session: the session time counts from zero again.
	/// </summary>
	public static void ResetCurrentTime() {
		SessionData.Instance.SetFloatValue("STATS_CURRENT_TIME", 0f);
	}

	/// <summary>
	/// Shortens the keys of a "key=value|key=value" stat string; values are left as they are.
	/// DecompressStatKeys gives the exact string back.
	/// </summary>
	public static string CompressStatKeys(string stats) {
		return MapKeys(stats, CompressKey);
	}

	public static string DecompressStatKeys(string stats) {
		return MapKeys(stats, DecompressKey);
	}

	private static string MapKeys(string stats, Func<string, string> map) {
		if (string.IsNullOrEmpty(stats)) {
			return stats;
		}
		string[] pairs = stats.Split('|');
		for (int i = 0; i < pairs.Length; i++) {
			int split = pairs[i].IndexOf('=');
			pairs[i] = split < 0 ? map(pairs[i]) : map(pairs[i].Substring(0, split)) + pairs[i].Substring(split);
		}
		return string.Join("|", pairs);
	}

	private static string CompressKey(string key) {
		StringBuilder result = new StringBuilder();
		int i = 0;
		while (i < key.Length) {
			if (key[i] == ESCAPE) {
				result.Append(ESCAPE).Append(ESCAPE);
				i++;
				continue;
			}
			int part = -1;
			for (int p = 0; p < keyParts.Length; p++) {
				if (string.CompareOrdinal(key, i, keyParts[p], 0, keyParts[p].Length) == 0 && (part < 0 || keyParts[p].Length > keyParts[part].Length)) {
					part = p;
				}
			}
			if (part < 0) {
				result.Append(key[i]);
				i++;
			} else {
				result.Append(ESCAPE).Append(partCodes[part]);
				i += keyParts[part].Length;
			}
		}
		return result.ToString();
	}

	private static string DecompressKey(string key) {
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < key.Length; i++) {
			if (key[i] != ESCAPE || i + 1 == key.Length) {
				result.Append(key[i]);
				continue;
			}
			char code = key[++i];
			int part = partCodes.IndexOf(code);
			if (code == ESCAPE || part < 0) {
				result.Append(code);
			} else {
				result.Append(keyParts[part]);
			}
		}
		return result.ToString();
	}

	private static float GoalProgress(VenueGoal goal) {
		if (goal.amountRequired <= 0f) {
			return 1f;
		}
		return Mathf.Clamp01(PlayerSaveData.Instance.GetStatFloat(goal.key) / goal.amountRequired);
	}

	private static float NumberFor(Hashtable values, string key) {
		if (key == null || !values.ContainsKey(key)) {
			return 0f;
		}
		object value = values[key];
		if (value is int) {
			return (int)value;
		}
		if (value is float) {
			return (float)value;
		}
		return 0f;
	}

	private static string PlatformId(string storeId, string googlePlayId) {
		return Application.platform == RuntimePlatform.IPhonePlayer ? storeId : googlePlayId;
	}

	private static void DidReport(bool success) {
		if (!success) {
			Debug.Log("StatsTracker: report failed");
		}
	}
}
