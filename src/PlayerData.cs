/*
 * Serializable player progress, kept in five string-keyed Hashtables (general values, strings,
 * stats, achievements and guests) plus a float coin balance and a timestamp. Getters create a
 * missing key at zero or an empty string before reading, so a read also adds the entry. Gem, egg
 * and pumpkin balances live in the general table as quantity keys, and CanBuy and Spend route a
 * CurrencyCost to those keys or to the coin field. A new instance is seeded by
 * InitializePlayerData; loaded data replaces every table in ChangePlayerData and is then migrated
 * to version 5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TalnoRa.Constants;

[Serializable]
public class PlayerData
{

	/// <summary>
	/// General integer and float levels. At version 2, SaveFileMigration moves keys containing
	/// STATS_ or ACHV_ out of this table.
	/// </summary>
	[SerializeField]
	private Hashtable values;
	/// <summary>
	/// Slash-separated histories written by AppendUpgradeString and trimmed by the version 3
	/// migration.
	/// </summary>
	[SerializeField]
	private Hashtable stringValues;

	[SerializeField]
	private Hashtable statValues;
	[SerializeField]
	private Hashtable achvValues;

	[SerializeField]
	private Hashtable guestValues;
	[SerializeField]
	public List<string> fbFriends;

	/// <summary>
	/// Coins are held outside the tables, so EarnCoins and SpendCoins never touch values.
	/// </summary>
	private float _currentCoins;

	private bool _firstRun;

	/// <summary>
	/// Set by UpdateTimestamp, or overwritten from save data in ChangePlayerData.
	/// </summary>
	private DateTime timestamp;

	public PlayerData ()
	{
		values = new Hashtable ();
		stringValues = new Hashtable ();
		statValues = new Hashtable ();
		achvValues = new Hashtable ();
		guestValues = new Hashtable ();
		fbFriends = new List<string> ();
		InitializePlayerData ();
	}

	public float CurrentCoins
	{
		get { return _currentCoins; }
	}

	public string CurrentCoinsString
	{
		get { return Constants.FormattedCoins (_currentCoins); }
	}

	public void EarnCoins (float coins)
	{
		_currentCoins += coins;
	}

	/// <summary>
	/// Subtracts with no floor, so the balance goes below zero if CanBuy was not checked first.
	/// </summary>
	public void SpendCoins (float coins)
	{
		_currentCoins -= coins;
	}

	/// <summary>
	/// Non-coin balances are whole numbers, so a cost of 2.5 Rubies needs at least 3 in stock. An
	/// unlisted currency type returns false.
	/// </summary>
	public bool CanBuy (CurrencyCost cost)
	{
		switch (cost.type) {
		case CurrencyType.Coin:
			return CurrentCoins >= cost.cost;
		case CurrencyType.Ruby:
			return CurrentRubies >= cost.cost;
		case CurrencyType.Sapphire:
			return CurrentSapphires >= cost.cost;
		case CurrencyType.SpringEggs:
			return CurrentEasterEggs >= cost.cost;
		case CurrencyType.HalloweenPumpkins:
			return CurrentHalloweenPumpkins >= cost.cost;
		default:
			return false;
		}
	}

	/// <summary>
	/// Non-coin costs are truncated by the int cast, so a Ruby cost of 2.5 removes 2. An unlisted
	/// currency type spends nothing.
	/// </summary>
	public void Spend (CurrencyCost cost)
	{
		switch (cost.type) {
		case CurrencyType.Coin:
			SpendCoins (cost.cost);
			break;
		case CurrencyType.Ruby:
			SpendRubyGems ((int)cost.cost);
			break;
		case CurrencyType.Sapphire:
			SpendSapphireGems ((int)cost.cost);
			break;
		case CurrencyType.SpringEggs:
			SpendEasterEggs ((int)cost.cost);
			break;
		case CurrencyType.HalloweenPumpkins:
			SpendHalloweenPumpkins ((int)cost.cost);
			break;
		}
	}

	/// <summary>
	/// Rubies are stored under BOOSTER1_QUANTITY and Sapphires under BOOSTER2_QUANTITY. Reading a
	/// missing key creates it at 0.
	/// </summary>
	public float CurrentRubies
	{
		get { return LevelForKey("BOOSTER1_QUANTITY"); }
	}

	public float CurrentSapphires
	{
		get { return LevelForKey("BOOSTER2_QUANTITY"); }
	}

	public float CurrentEasterEggs
	{
		get { return LevelForKey("EASTER_EGGS_QUANTITY"); }
	}

	public float CurrentHalloweenPumpkins
	{
		get { return LevelForKey("HALLOWEEN_PUMPKINS_QUANTITY"); }
	}

	public bool FirstRun
	{
		get { return _firstRun; }
	}

	public void DidFirstRun()
	{
		_firstRun = false;
	}

	/// <summary>
	/// Returns the live table rather than a copy, so a caller's changes go straight into the save
	/// data.
	/// </summary>
	public Hashtable GetValues()
	{
		return values;
	}

	public Hashtable GetStringValues()
	{
		return stringValues;
	}

	public Hashtable GetStatValues()
	{
		return statValues;
	}

	public Hashtable GetAchvValues()
	{
		return achvValues;
	}

	public Hashtable GetGuestValues()
	{
		return guestValues;
	}

	/// <summary>
	/// Seeds a new save at version 5, the last version SaveFileMigration produces, so a fresh game
	/// skips every migration step.
	/// </summary>
	private void InitializePlayerData()
	{
		_firstRun = true;

		ChangeLevel("SAVEFILE_VERSION", 5);

		ChangeLevel("RED_DISP_UNLOCK", 1);
		ChangeLevel("RED_DISP_LEVEL", 1);
		ChangeLevel("RED_DISP_FILLRATE", 1);
		ChangeLevel("RED_DISP_CAPACITY", 1);
		ChangeLevel("RED_DISP_RESTOCK", 1);

		ChangeLevel("YELLOW_DISP_UNLOCK", 1);
		ChangeLevel("YELLOW_DISP_LEVEL", 1);
		ChangeLevel("YELLOW_DISP_FILLRATE", 1);
		ChangeLevel("YELLOW_DISP_CAPACITY", 1);
		ChangeLevel("YELLOW_DISP_RESTOCK", 1);

		ChangeLevel("BLUE_DISP_UNLOCK", 1);
		ChangeLevel("BLUE_DISP_LEVEL", 1);
		ChangeLevel("BLUE_DISP_FILLRATE", 1);
		ChangeLevel("BLUE_DISP_CAPACITY", 1);
		ChangeLevel("BLUE_DISP_RESTOCK", 1);

		ChangeLevel("ORANGE_FILL_UNLOCK", 1);

		ChangeLevel("VENUES_UNLOCKED", 1);
		ChangeLevel("VENUE_ACTIVE", 0);

		ChangeLevel("VENUE0_DAYS", 0);

		ChangeLevel("UNLOCK_VENUE0", 1);
		ChangeLevel("DURATION_VENUE0", 1);
		ChangeLevel("PATIENCE_VENUE0", 1);
		ChangeLevel("TIP_VENUE0", 1);
		ChangeLevel("ARRIVAL_VENUE0", 1);


		ChangeLevel("VENUE1_DAYS", 0);
		ChangeLevel("VENUE2_DAYS", 0);
		ChangeLevel("VENUE3_DAYS", 0);
		ChangeLevel("VENUE4_DAYS", 0);

		ChangeLevel("MIXINGCUP_COUNT", 0);

		ChangeLevel("FURNITURE_LEVEL", 1);
		ChangeLevel("TABLE_LEVEL", 1);
		ChangeLevel("COUNTER_LEVEL", 1);
		ChangeLevel("GRILL_LEVEL", 1);
		ChangeLevel("CLEANING_LEVEL", 1);

		ChangeLevel("SHOW_LEVEL_AD", 2);

		ChangeLevel("INCENTIVE_REMAINING", 1000);
	}

	public static PlayerData Instance { get { return PlayerManager.Instance.PlayerData; } }

	/// <summary>
	/// The blocks run in order, and each one ends by raising SAVEFILE_VERSION, so a version 1 file
	/// passes through every block in one call and ends at 5. Each block checks the version the
	/// previous block set, so reordering them would skip steps.
	/// </summary>
	public void SaveFileMigration ()
	{
		// A save with no SAVEFILE_VERSION key reads as 0 here and starts at the first step.
		if (LevelForKey ("SAVEFILE_VERSION") == 0 || LevelForKey ("SAVEFILE_VERSION") == 1) {
			ChangeLevel ("FURNITURE_LEVEL", 1);
			ChangeLevel ("SAVEFILE_VERSION", 2);
		}
		if (LevelForKey ("SAVEFILE_VERSION") == 2) {
			//CONVERT STAT VALUES
			statValues = new Hashtable ();
			achvValues = new Hashtable ();
			// Renames the goal keys of VENUE0 to VENUE6; for example, VENUE2_GOAL3 becomes
			// VENUE2_STATS_GOAL3, so the split below moves it into statValues.
			for (int i = 0; i < 7; i++) {
				ReplaceKey ("VENUE" + i + "_GOALS_DONE", "VENUE" + i + "_STATS_GOALS_DONE");
				for (int j = 1; j < 6; j++) {
					ReplaceKey ("VENUE" + i + "_GOAL" + j, "VENUE" + i + "_STATS_GOAL" + j);
				}
			}
			//SPLIT SAVEFILE VALUES
			List<string> keys = new List<string> ();
			foreach (string s in values.Keys) {
				// A key containing both STATS_ and ACHV_ goes to statValues.
				if (s.Contains ("STATS_")) {
					statValues [s] = values [s];
					keys.Add (s);
				} else if (s.Contains ("ACHV_")) {
					achvValues [s] = values [s];
					keys.Add (s);
				}
			}

			// Keys are removed after the enumeration, because changing a Hashtable while
			// enumerating its Keys throws.
			foreach (string s in keys) {
				values.Remove (s);
			}
		
			ChangeLevel ("SAVEFILE_VERSION", 3);
		}
		if (LevelForKey ("SAVEFILE_VERSION") == 3) {
			// Trims the daily stat histories for each unlocked venue, plus the venue-less key
			// reached through the empty prefix. With VENUES_UNLOCKED at 2, the prefixes are
			// VENUE0_, VENUE1_ and empty.
			int venuesUnlocked = (int)values ["VENUES_UNLOCKED"];
			string[] statTypes = new string[]{ "STATS_DAILY_COINS", "STATS_DAILY_GOODS", "STATS_DAILY_CUSTOMERS" };
			string[] venues = new string[venuesUnlocked + 1];

			for (int i = 0; i < venuesUnlocked; i++) {
				venues [i] = "VENUE" + i + "_";
			}
			venues [venuesUnlocked] = string.Empty;

			foreach (string st in statTypes) {
				foreach (string v in venues) {
					string str = GetStringValueForKey (v + st);
					if (str != string.Empty) {
						string[] arrOfAppendedString = str.Split ('/');
						// Joins 7 entries starting at Length minus 7, so a history of 9 entries
						// keeps the last 7 and drops the two oldest.
						if (arrOfAppendedString.Length > 7) {
							string newString = string.Join ("/", arrOfAppendedString, arrOfAppendedString.Length - 7, 7);
							SetStringValueForKey (v + st, newString);
						}
					}
				}
			}
			ChangeLevel ("SAVEFILE_VERSION", 4);
		}
		if (LevelForKey ("SAVEFILE_VERSION") == 4) {
			// Version 4 clears guestValues and sets ORANGE_FILL_UNLOCK to 1 when it reads 0.
			guestValues = new Hashtable ();

			if (LevelForKey ("ORANGE_FILL_UNLOCK") == 0) {
				SetKeyValue ("ORANGE_FILL_UNLOCK", 1);
			}
			ChangeLevel ("SAVEFILE_VERSION", 5);
		}

	}

	/// <summary>
	/// When the old key is absent, nothing happens; an existing value under the new key is
	/// overwritten.
	/// </summary>
	private void ReplaceKey (string oldKey, string newKey)
	{
		if (values.ContainsKey (oldKey)) {
			values [newKey] = values [oldKey];
			values.Remove (oldKey);
		}
	}

	/// <summary>
	/// Parses the text form instead of casting, so any boxed integer reads. A stored fractional
	/// float such as 2.5 makes int.Parse throw.
	/// </summary>
	public int LevelForKey (string key)
	{
		if (!values.ContainsKey (key)) {
			values [key] = 0;
		}
		return int.Parse (values [key].ToString ());
	}

	public void SetKeyValue (string key, int level)
	{
		values [key] = level;
	}

	public void IncrementKey (string key)
	{
		IncrementKey (key, 1);
	}

	/// <summary>
	/// A missing key starts at the increment, the same as starting from zero. The Spend methods
	/// subtract by passing negative increments.
	/// </summary>
	public void IncrementKey (string key, int increment)
	{
		if (values.ContainsKey (key)) {
			int current = int.Parse (values [key].ToString ());
			current += increment;
			values [key] = current;

		} else {
			values [key] = increment;
		}
	}

	public void ChangeLevel (string key, int level)
	{
		values [key] = level;
	}

    public float FloatForKey(string key)
    {
        if (!values.ContainsKey(key))
        {
            values[key] = 0.0f;
        }
        return float.Parse(values[key].ToString());
    }

    public void SetFloatValue(string key, float level)
    {
        values[key] = level;
    }

    /// <summary>
    /// Unlike FloatForKey, this unboxes directly, so an existing value must be a boxed float.
    /// </summary>
    public void IncrementFloat(string key, float increment)
    {
        if (values.ContainsKey(key))
        {
            float current = (float)values[key];
            current += increment;
            values[key] = current;

        }
        else
        {
            values[key] = increment;
        }
    }

	/// <summary>
	/// Adds only when the key is absent, so an existing string is never replaced.
	/// </summary>
	private void ChangeLevel (string key, string value)
	{
		if (!stringValues.ContainsKey (key)) {
			stringValues.Add (key, value);
		}
	}

	/// <summary>
	/// Missing keys are created as empty strings, which lets the version 3 migration skip absent
	/// histories.
	/// </summary>
	public string GetStringValueForKey (string key)
	{
		if (!stringValues.ContainsKey (key)) {
			stringValues [key] = string.Empty;
		}
		return ((string)stringValues [key]);
	}

	public void SetStringValueForKey (string key, string value)
	{
		stringValues [key] = value;
	}

	/// <summary>
	/// Keeps a slash-separated history of at most seven entries. With fewer than seven parts, the
	/// new entry is appended; otherwise everything before the first slash is dropped, so
	/// a/b/c/d/e/f/g plus h becomes b/c/d/e/f/g/h.
	/// </summary>
	public void AppendUpgradeString (string key, string append)
	{
		if (!stringValues.ContainsKey (key) || stringValues [key] == (object)(string.Empty)) {
			stringValues [key] = append;
		} else if (GetStringValueForKey (key).Split ('/').Length < 7) {
			stringValues [key] = stringValues [key] + "/" + append;
		} else {
			//strip first guy
			stringValues [key] = GetStringValueForKey (key).Split ("/".ToCharArray (), 2) [1] + "/" + append;
		}
	}

	public int GetStatInt (string key)
	{
		if (!statValues.ContainsKey (key)) {
			statValues [key] = 0;
		}
		return int.Parse (statValues [key].ToString ());
	}

	/// <summary>
	/// Unboxes directly, unlike GetStatInt, so the stored value must be a float; a key written by
	/// IncrementStat or SetStatValue holds an int.
	/// </summary>
	public float GetStatFloat (string key)
	{
		if (!statValues.ContainsKey (key)) {
			statValues [key] = 0.0f;
		}
		return (float)statValues [key];
	}

	public void SetStatValue (string key, int level)
	{
		statValues [key] = level;
	}

	public void SetStatValueFloat (string key, float level)
	{
		statValues [key] = level;
	}

	public void IncrementStat (string key, int increment)
	{
		if (statValues.ContainsKey (key)) {
			int current = int.Parse (statValues [key].ToString ());
			current += increment;
			statValues [key] = current;

		} else {
			statValues [key] = increment;
		}
	}

	public void IncrementStatFloat (string key, float increment)
	{
		if (statValues.ContainsKey (key)) {
			float current = float.Parse (statValues [key].ToString ());
			current += increment;
			statValues [key] = current;

		} else {
			statValues [key] = increment;
		}
	}

	/// <summary>
	/// AchievementComplete stores 1, so this returns 0 for an incomplete achievement and 1 for a
	/// complete one.
	/// </summary>
	public int GetAchievementLevel (string key)
	{
		if (!achvValues.ContainsKey (key)) {
			achvValues [key] = 0;
		}

		return (int)achvValues [key];
	}

	public void AchievementComplete (string key)
	{
		achvValues [key] = 1;
	}

	public int GetGuestLevel (string key)
	{
		if (!guestValues.ContainsKey (key)) {
			guestValues [key] = 0;
		}

		return (int)guestValues [key];
	}

	public void SetGuestLevel (string key, int level)
	{
		guestValues [key] = level;
	}

	public int GetCurrentVenue ()
	{
		return LevelForKey ("VENUE_ACTIVE");
	}

	/// <summary>
	/// Builds the key from VENUE_ACTIVE, so with venue 2 active it reads VENUE2_DAYS.
	/// </summary>
	public int GetDaysForCurrentVenue ()
	{
		return LevelForKey ("VENUE" + GetCurrentVenue () + "_DAYS");
	}

	public int GetDaysForVenue (int index)
	{
		return LevelForKey ("VENUE" + index + "_DAYS");
	}

	public void EarnRubyGems (int quantity)
	{
		IncrementKey ("BOOSTER1_QUANTITY", quantity);
	}

	public void EarnSapphireGems (int quantity)
	{
		IncrementKey ("BOOSTER2_QUANTITY", quantity);
	}

	/// <summary>
	/// Spending is a negative increment, and nothing stops the quantity from going below zero.
	/// </summary>
	public void SpendRubyGems (int quantity)
	{
		IncrementKey ("BOOSTER1_QUANTITY", quantity * -1);
	}

	public void SpendSapphireGems (int quantity)
	{
		IncrementKey ("BOOSTER2_QUANTITY", quantity * -1);
	}

	public void EarnEasterEggs (int quantity)
	{
		IncrementKey ("EASTER_EGGS_QUANTITY", quantity);
	}

	public void SpendEasterEggs (int quantity)
	{
		IncrementKey ("EASTER_EGGS_QUANTITY", quantity * -1);
	}

	public void EarnHalloweenPumpkins (int quantity)
	{
		IncrementKey ("HALLOWEEN_PUMPKINS_QUANTITY", quantity);
	}

	public void SpendHalloweenPumpkins (int quantity)
	{
		IncrementKey ("HALLOWEEN_PUMPKINS_QUANTITY", quantity * -1);
	}

	public void DisableAds ()
	{
		SetKeyValue ("ADS_DISABLED", 1);
	}

	public void PurchaseVDayLoot ()
	{
		SetKeyValue ("VDAY_LOOT_PURCHASED", 1);
	}

	public void PurchaseEventLoot ()
	{
		SetKeyValue ("CHRISTMAS_LOOT_PURCHASED", 1);
	}

	/// <summary>
	/// Uses local time from DateTime.Now, not UTC.
	/// </summary>
	public void UpdateTimestamp ()
	{
		timestamp = System.DateTime.Now;
	}

	public DateTime GetTimestamp ()
	{
		return timestamp;
	}

	/// <summary>
	/// Takes the save's table references as they are and pushes shopValues into ShopDisplayData;
	/// _firstRun and fbFriends are left unchanged. Migration runs last because it reads and
	/// rewrites the newly assigned tables.
	/// </summary>
	public void ChangePlayerData (PlayfabSaveData saveData)
	{
		_currentCoins = saveData.currentCoins;
		timestamp = saveData.timestamp;
		values = saveData.values;
		stringValues = saveData.stringValues;
		ShopDisplayData.Instance.shownItems = saveData.shopValues;

		statValues = saveData.statValues;
		achvValues = saveData.achvValues;
		guestValues = saveData.guestValues;

		SaveFileMigration ();
	}
}
