/// <summary>
/// The save keys; each key is its own name.
/// </summary>
public static class PK
{
	public const string ARRIVAL_VENUE0 = "ARRIVAL_VENUE0";
	/// <summary>
	/// Each dispenser colour, blue, red and yellow, has the same five keys: capacity, fill rate,
	/// level, restock and unlock.
	/// </summary>
	public const string BLUE_DISP_CAPACITY = "BLUE_DISP_CAPACITY";
	public const string BLUE_DISP_FILLRATE = "BLUE_DISP_FILLRATE";
	public const string BLUE_DISP_LEVEL = "BLUE_DISP_LEVEL";
	public const string BLUE_DISP_RESTOCK = "BLUE_DISP_RESTOCK";
	public const string BLUE_DISP_UNLOCK = "BLUE_DISP_UNLOCK";
	public const string CLEANING_LEVEL = "CLEANING_LEVEL";
	public const string COUNTER_LEVEL = "COUNTER_LEVEL";
	public const string DURATION_VENUE0 = "DURATION_VENUE0";
	public const string FURNITURE_LEVEL = "FURNITURE_LEVEL";
	public const string GRILL_LEVEL = "GRILL_LEVEL";
	public const string INCENTIVE_REMAINING = "INCENTIVE_REMAINING";
	public const string MIXINGCUP_COUNT = "MIXINGCUP_COUNT";
	public const string ORANGE_FILL_UNLOCK = "ORANGE_FILL_UNLOCK";
	public const string PATIENCE_VENUE0 = "PATIENCE_VENUE0";
	public const string RED_DISP_CAPACITY = "RED_DISP_CAPACITY";
	public const string RED_DISP_FILLRATE = "RED_DISP_FILLRATE";
	public const string RED_DISP_LEVEL = "RED_DISP_LEVEL";
	public const string RED_DISP_RESTOCK = "RED_DISP_RESTOCK";
	public const string RED_DISP_UNLOCK = "RED_DISP_UNLOCK";
	public const string SAVEFILE_VERSION = "SAVEFILE_VERSION";
	public const string SHOW_LEVEL_AD = "SHOW_LEVEL_AD";
	/// <summary>
	/// StatsPanel reads this name behind a VENUE{n}_ prefix, e.g. VENUE0_STATS_DAILY_COINS, as up
	/// to seven '/'-separated daily earnings, oldest first.
	/// </summary>
	public const string STATS_DAILY_COINS = "STATS_DAILY_COINS";
	public const string STATS_DAILY_CUSTOMERS = "STATS_DAILY_CUSTOMERS";
	public const string STATS_DAILY_GOODS = "STATS_DAILY_GOODS";
	public const string TABLE_LEVEL = "TABLE_LEVEL";
	public const string TIP_VENUE0 = "TIP_VENUE0";
	public const string UNLOCK_VENUE0 = "UNLOCK_VENUE0";
	/// <summary>
	/// VENUE0_DAYS to VENUE4_DAYS give one key for each of the five venue indexes 0 to 4.
	/// </summary>
	public const string VENUE0_DAYS = "VENUE0_DAYS";
	public const string VENUE1_DAYS = "VENUE1_DAYS";
	public const string VENUE2_DAYS = "VENUE2_DAYS";
	public const string VENUE3_DAYS = "VENUE3_DAYS";
	public const string VENUE4_DAYS = "VENUE4_DAYS";
	/// <summary>
	/// StatsPanel reads this through LevelForKey as a count of unlocked venues, raised to at least
	/// 1, so 3 lists venues 0, 1 and 2.
	/// </summary>
	public const string VENUES_UNLOCKED = "VENUES_UNLOCKED";
	/// <summary>
	/// StatsTracker reads this through LevelForKey as the venue index n, e.g. 2 writes the stat
	/// VENUE2_STATS_GOALS_DONE.
	/// </summary>
	public const string VENUE_ACTIVE = "VENUE_ACTIVE";
	public const string YELLOW_DISP_CAPACITY = "YELLOW_DISP_CAPACITY";
	public const string YELLOW_DISP_FILLRATE = "YELLOW_DISP_FILLRATE";
	public const string YELLOW_DISP_LEVEL = "YELLOW_DISP_LEVEL";
	public const string YELLOW_DISP_RESTOCK = "YELLOW_DISP_RESTOCK";
	public const string YELLOW_DISP_UNLOCK = "YELLOW_DISP_UNLOCK";
}
