/*
 * Holds a player's whole save state as a coin total plus six keyed tables (general numbers,
 * strings, shown shop items, stats, achievements, guests), and moves that state to and from
 * PlayFab user data. Game code reads and writes through the keyed accessors, and most of them
 * store a zero or empty default when a key is missing, so reads also add entries that are later
 * saved. GetUserData turns each table into a JSON string under a fixed record name. IngestUserData
 * reads those records back, and it also accepts an older delimited-string layout when no Metadata
 * record is present. Older saves, whether local binary files or a cloud save from the older
 * service, are loaded into the tables and then upgraded by SaveFileMigration. That method steps
 * the SAVEFILE_VERSION value forward one version at a time, up to 5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

/// <summary>
/// This file contains all of the variables and methods that a player has.
/// Essentially it's a database of all the player variables.
/// Not every variable needs to be in this file, but it should be a centralized database of the player's state.
/// It is because of this file that you can only have one save file per client out of the gate
/// </summary>
[Serializable]
public class PlayerSaveData : Lanretor.PlayFab.PlayFabData
{
	#region Variables

	/// <summary>
	/// EarnCoins, SpendCoins and the load paths write this field directly, so only the CurrentCoins
	/// setter raises a change notification.
	/// </summary>
	float _currentCoins = 0;

	/// <summary>
	/// LoadOldSaveDataFormat sets these from the local binary files and ConvertOldSave reads them;
	/// oldShopData stays null when its file is absent.
	/// </summary>
	PlayerData oldPlayerData;
	ShopDisplayData oldShopData;

	/// <summary>
	/// Entries are read back by parsing their ToString text, so a boxed int, a boxed float or
	/// numeric text all work with LevelForKey and FloatForKey.
	/// </summary>
	Hashtable _values = new Hashtable();
	Hashtable _stringValues = new Hashtable();
	Hashtable _shopValues = new Hashtable();
	Hashtable _statValues = new Hashtable();
	Hashtable _achvValues = new Hashtable();
	Hashtable _guestValues = new Hashtable();

	/// <summary>
	/// ResetData does not touch this list, and it is not part of GetUserData or IngestUserData.
	/// </summary>
	List<string> _fbFriends = new List<string>();

	#endregion

	#region Properties

	public float CurrentCoins
	{
		get { return _currentCoins; }
		set
		{
			if (value != _currentCoins)
			{
				_currentCoins = value;
				// The name comes from the running accessor: inside this setter it is
				// "set_CurrentCoins", and Substring(4) drops "set_" to give "CurrentCoins". Each
				// property below repeats this pattern.
				NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
	}

	public Hashtable Values
	{
		get { return _values; }
		set
		{
			// This is a reference comparison. Assigning the same table does nothing, and edits to
			// entries inside a table never reach NotifyPropertyChanged.
			if (value != _values)
			{
				_values = value;
				NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
	}

	public Hashtable StringValues
	{
		get { return _stringValues; }
		set
		{
			if (value != _stringValues)
			{
				_stringValues = value;
				NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
	}

	public Hashtable ShopValues
	{
		get { return _shopValues; }
		set
		{
			if (value != _shopValues)
			{
				_shopValues = value;
				NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
	}

	public Hashtable StatValues
	{
		get { return _statValues; }
		set
		{
			if (value != _statValues)
			{
				_statValues = value;
				NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
	}

	public Hashtable AchvValues
	{
		get { return _achvValues; }
		set
		{
			if (value != _achvValues)
			{
				_achvValues = value;
				NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
	}

	public Hashtable GuestValues
	{
		get { return _guestValues; }
		set
		{
			if (value != _guestValues)
			{
				_guestValues = value;
				NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
	}

	public List<string> FbFriends
	{
		get { return _fbFriends; }
		set
		{
			if (value != _fbFriends)
			{
				_fbFriends = value;
				NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
	}

	#endregion

	#region SaveFile Restructure Methods


	//Metacodes are replacing the old save file format. This method will convert a player's old "PlayerData"
	//savefile format into the new, within-PlayerManager, savefile format.
	public bool ConvertOldSave()
	{
		//If we can load save the player's old format data into the designated spots, return true
		if (LoadOldSaveDataFormat())
		{
			// This runs only after LoadOldSaveDataFormat found playerInfo.dat. The old object was
			// already migrated in its own format; the values taken here then go through this
			// object's SaveFileMigration. The old files are deleted only after these fields hold
			// the data, and ClearOldSaveData then saves through PlayerManager.
			_currentCoins = oldPlayerData.CurrentCoins;
			_values = oldPlayerData.GetValues();
			_stringValues = oldPlayerData.GetStringValues();
			if (oldShopData != null)
			{
				// Without the shop file, the current shop table is kept.
				_shopValues = oldShopData.shownItems;
			}
			_statValues = oldPlayerData.GetStatValues();
			_achvValues = oldPlayerData.GetAchvValues();
			_guestValues = oldPlayerData.GetGuestValues();

            SaveFileMigration();

			ClearOldSaveData();
			// This static flag on Balance is set only on this conversion path.
			Balance.savefileJustConverted = true;

			return true;
		}
		//No save file was converted.
		return false;
	}

	/// <summary>
	/// Replaces the progress with a cloud save of the older service (PlayfabManager), then migrates
	/// it, as PlayerData.ChangePlayerData does for the old save.
	/// </summary>
	public void ChangePlayerData(PlayfabSaveData saveData)
	{
		// Every table, the coin total and the base class timestamp are replaced by the given save
		// before the same migration that the other load paths use. FbFriends is left as it was.
		_currentCoins = saveData.currentCoins;
		DataTimestamp = saveData.timestamp;
		_values = saveData.values;
		_stringValues = saveData.stringValues;
		_shopValues = saveData.shopValues;
		_statValues = saveData.statValues;
		_achvValues = saveData.achvValues;
		_guestValues = saveData.guestValues;

		SaveFileMigration();
	}

	#endregion

	#region PlayFabData Abstract Method Overrides

	protected override void Init()
	{
		// Init starts from the fresh default state that ResetData builds.
		ResetData();
	}

	public void ResetData()
	{
		// Every table gets a new instance, so any reference held elsewhere to an old table no
		// longer sees this data. InitializePlayerData then seeds the defaults at version 5, so a
		// later SaveFileMigration finds nothing to do.
		_currentCoins = 0;
		_values = new Hashtable();
		_stringValues = new Hashtable();
		_shopValues = new Hashtable();
		_statValues = new Hashtable();
		_achvValues = new Hashtable();
		_guestValues = new Hashtable();

		InitializePlayerData();
	}

	/// <summary>
	/// Returns true only when playerInfo.dat exists and deserializes. The shop file is read
	/// independently and does not affect the result. The old player data runs its own
	/// SaveFileMigration right after loading.
	/// </summary>
	public bool LoadOldSaveDataFormat()
	{
		bool gameDataLoaded = false;

		if (System.IO.File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
		{
			Debug.Log("HAS OLD SAVE INSIDE XXXXX");
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/playerInfo.dat", System.IO.FileMode.Open);
			oldPlayerData = (PlayerData)bf.Deserialize(file);
			file.Close();
			oldPlayerData.SaveFileMigration();
			gameDataLoaded = true;
		}
		else
		{
			Debug.Log("HAS NO OLD SAVE INSIDE YYYYY");
		}

		if (System.IO.File.Exists(Application.persistentDataPath + "/shopDisplayData.dat"))
		{
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
			System.IO.FileStream file = System.IO.File.Open(Application.persistentDataPath + "/shopDisplayData.dat", System.IO.FileMode.Open);
			oldShopData = (ShopDisplayData)bf.Deserialize(file);
			file.Close();
		}

		return gameDataLoaded;
	}

	public void ClearOldSaveData()
	{
		// Deletes both legacy files if they are present, then saves the current state through
		// PlayerManager.
		if (System.IO.File.Exists(Application.persistentDataPath + "/playerInfo.dat"))
		{
			System.IO.File.Delete(Application.persistentDataPath + "/playerInfo.dat");
		}

		if (System.IO.File.Exists(Application.persistentDataPath + "/shopDisplayData.dat"))
		{
			System.IO.File.Delete(Application.persistentDataPath + "/shopDisplayData.dat");
		}

		PlayerManager.Instance.Save();
	}

	public override Dictionary<string, string> GetUserData()
	{
		// Each value becomes a JSON string under a fixed record name. Balance first converts the
		// tables to typed dictionaries with float, string or int values, and CompressStatTableKeys
		// shortens the stat keys. The Metadata branch of IngestUserData reads these same names and
		// types back.
		Dictionary<string, string> retval = new Dictionary<string, string>() 
		{
            {"CurrentCoins", PlayFabSimpleJson.SerializeObject(Instance.CurrentCoins)},
			{"Values", PlayFabSimpleJson.SerializeObject(Balance.ConvertHashtableToFloatDictionary(_values))},
			{"StringValues", PlayFabSimpleJson.SerializeObject(Balance.ConvertHashtableToStringDictionary(_stringValues))},
			{"ShopValues", PlayFabSimpleJson.SerializeObject(Balance.ConvertHashtableToIntDictionary(_shopValues))},
			{"StatValues", PlayFabSimpleJson.SerializeObject(Balance.ConvertHashtableToFloatDictionary(CompressStatTableKeys()))},
			{"AchvValues", PlayFabSimpleJson.SerializeObject(Balance.ConvertHashtableToIntDictionary(_achvValues))},
			{"GuestValues", PlayFabSimpleJson.SerializeObject(Balance.ConvertHashtableToIntDictionary(_guestValues))}
		};
		return retval;
	}

	//By default, the save data uses the same keys between stat levels --  e.g., at day 7, the last key is "STATS_DAY7_1"
	//What we do is, save all the data, then send ^that^ for the save. We don't change in-code keys, because it's used about 100 times in other files.
	public Hashtable CompressStatTableKeys()
	{
		// Works by a round trip through text: the stat table is flattened to a string,
		// StatsTracker rewrites the keys, and the string is parsed into a new table. _statValues
		// itself keeps its full in-code keys.
		return Balance.ConvertStringToHashtable(StatsTracker.CompressStatKeys(Balance.ConvertHashtableToString(_statValues)), true);
	}

	public Hashtable DecompressStatTableKeys(Hashtable statTable)
	{
		// This is the reverse of CompressStatTableKeys. It is used on load so that in-code lookups
		// see the full keys again.
		return Balance.ConvertStringToHashtable(StatsTracker.DecompressStatKeys(Balance.ConvertHashtableToString(statTable)), true);
	}

	public override void IngestUserData(Dictionary<string, UserDataRecord> userData)
	{
		// The base class handles its records first. A Metadata record selects the JSON layout that
		// GetUserData writes; without it, each record is read in the older delimited-string
		// layout. In both branches a missing record leaves the current field unchanged.
		base.IngestUserData(userData);

		UserDataRecord metaRecord;
		if (userData.TryGetValue("Metadata", out metaRecord))
		{
			UserDataRecord currentCoinsRecord;
			if (userData.TryGetValue("CurrentCoins", out currentCoinsRecord))
			{
				_currentCoins = PlayFabSimpleJson.DeserializeObject<float>(currentCoinsRecord.Value);
            }
			UserDataRecord valuesRecord;
			if (userData.TryGetValue("Values", out valuesRecord))
			{
				Dictionary<string, float> dict = PlayFabSimpleJson.DeserializeObject<Dictionary<string, float>>(valuesRecord.Value);
				_values = new Hashtable(dict);
            }
			UserDataRecord stringValuesRecord;
			if (userData.TryGetValue("StringValues", out stringValuesRecord))
			{
				Dictionary<string, string> dict = PlayFabSimpleJson.DeserializeObject<Dictionary<string, string>>(stringValuesRecord.Value);
				_stringValues = new Hashtable(dict);
			}
			UserDataRecord shopValuesRecord;
			if (userData.TryGetValue("ShopValues", out shopValuesRecord))
			{
				Dictionary<string, int> dict = PlayFabSimpleJson.DeserializeObject<Dictionary<string, int>>(shopValuesRecord.Value);
				_shopValues = new Hashtable(dict);
			}
			UserDataRecord statValuesRecord;
			if (userData.TryGetValue("StatValues", out statValuesRecord))
			{
				Dictionary<string, float> dict = PlayFabSimpleJson.DeserializeObject<Dictionary<string, float>>(statValuesRecord.Value);
				// Stats are stored with compressed keys and are expanded here before use.
				_statValues = DecompressStatTableKeys(new Hashtable(dict));
			}
			UserDataRecord achvValuesRecord;
			if (userData.TryGetValue("AchvValues", out achvValuesRecord))
			{
				Dictionary<string, int> dict = PlayFabSimpleJson.DeserializeObject<Dictionary<string, int>>(achvValuesRecord.Value);
				_achvValues = new Hashtable(dict);
			}
			UserDataRecord guestValuesRecord;
			if (userData.TryGetValue("GuestValues", out guestValuesRecord))
			{
				Dictionary<string, int> dict = PlayFabSimpleJson.DeserializeObject<Dictionary<string, int>>(guestValuesRecord.Value);
				_guestValues = new Hashtable(dict);
			}
		}
		else
		{
			UserDataRecord currentCoinsRecord;
			if (userData.TryGetValue("CurrentCoins", out currentCoinsRecord))
			{
				// Invariant culture makes a saved "12.5" parse the same way under locales that use
				// a comma as the decimal mark.
				_currentCoins = float.Parse(currentCoinsRecord.Value, System.Globalization.CultureInfo.InvariantCulture);
			}
			UserDataRecord valuesRecord;
			if (userData.TryGetValue("Values", out valuesRecord))
			{
				_values = Balance.ConvertStringToHashtable(valuesRecord.Value, true);
			}
			UserDataRecord stringValuesRecord;
			if (userData.TryGetValue("StringValues", out stringValuesRecord))
			{
				_stringValues = Balance.ConvertStringToHashtable(stringValuesRecord.Value, false);
			}
			UserDataRecord shopValuesRecord;
			if (userData.TryGetValue("ShopValues", out shopValuesRecord))
			{
				_shopValues = Balance.ConvertStringToHashtable(shopValuesRecord.Value, true);
			}
			UserDataRecord statValuesRecord;
			if (userData.TryGetValue("StatValues", out statValuesRecord))
			{
				// The older layout also stored compressed stat keys, so the text is expanded
				// before it is parsed.
				_statValues = Balance.ConvertStringToHashtable(StatsTracker.DecompressStatKeys(statValuesRecord.Value), true);
			}
			UserDataRecord achvValuesRecord;
			if (userData.TryGetValue("AchvValues", out achvValuesRecord))
			{
				_achvValues = Balance.ConvertStringToHashtable(achvValuesRecord.Value, true);
			}
			UserDataRecord guestValuesRecord;
			if (userData.TryGetValue("GuestValues", out guestValuesRecord))
			{
				_guestValues = Balance.ConvertStringToHashtable(guestValuesRecord.Value, true);
			}
		}
	}

	#endregion

	#region Coin Handling

	public void EarnCoins(float coins)
	{
		// Writes the field directly, so no change notification is raised. Nothing here stops
		// SpendCoins from taking the balance below zero.
		_currentCoins += coins;
	}

	public void SpendCoins(float coins)
	{
		_currentCoins -= coins;
	}

	public bool CanBuy(CurrencyCost cost)
	{
		// Compares the balance of the cost's currency with cost.cost, so 40 rubies against a cost
		// of 50 gives false. Any other currency type returns false.
		if (cost.type == CurrencyType.Coin)
		{
			return CurrentCoins >= cost.cost;
		}
		else if (cost.type == CurrencyType.Ruby)
		{
			return CurrentRubies >= cost.cost;
		}
		else if (cost.type == CurrencyType.Sapphire)
		{
			return CurrentSapphires >= cost.cost;
		}
		else if (cost.type == CurrencyType.SpringEggs)
		{
			return CurrentEasterEggs >= cost.cost;
		}
		else if (cost.type == CurrencyType.HalloweenPumpkins)
		{
			return CurrentHalloweenPumpkins >= cost.cost;
		}
		else if (cost.type == CurrencyType.ChristmasGifts)
		{
			return CurrentChristmasGifts >= cost.cost;
		}

		return false;
	}

	public void Spend(CurrencyCost cost)
	{
		// This does not check the balance, so callers use CanBuy first. Non-coin costs are cast to
		// int, which truncates: a cost of 2.9 rubies takes 2. A currency type not listed here
		// spends nothing.
		if (cost.type == CurrencyType.Coin)
		{
			SpendCoins(cost.cost);
		}
		else if (cost.type == CurrencyType.Ruby)
		{
			SpendRubyGems((int)cost.cost);
		}
		else if (cost.type == CurrencyType.Sapphire)
		{
			SpendSapphireGems((int)cost.cost);
		}
		else if (cost.type == CurrencyType.SpringEggs)
		{
			SpendEasterEggs((int)cost.cost);
		}
		else if (cost.type == CurrencyType.HalloweenPumpkins)
		{
			SpendHalloweenPumpkins((int)cost.cost);
		}
		else if (cost.type == CurrencyType.ChristmasGifts)
		{
			SpendChristmasGifts((int)cost.cost);
		}
	}

	public float CurrentRubies
	{
		// Gem and event currencies are integer counters in _values under quantity keys. Reading a
		// missing counter stores 0 and returns it.
		get { return LevelForKey("BOOSTER1_QUANTITY"); }
	}

	public float CurrentSapphires
	{
		get { return LevelForKey("BOOSTER2_QUANTITY"); }
	}

	/// <summary>
	/// Combination of all gems
	/// </summary>
	public float CurrentGems
	{
		// The sum of the ruby and sapphire counters, so 3 rubies and 4 sapphires give 7.
		get { return LevelForKey("BOOSTER1_QUANTITY") + LevelForKey("BOOSTER2_QUANTITY"); }
	}

    public float CurrentEasterEggs
	{
		get { return LevelForKey("EASTER_EGGS_QUANTITY"); }
	}

    public float CurrentHalloweenPumpkins
	{
		get { return LevelForKey("HALLOWEEN_PUMPKINS_QUANTITY"); }
	}

    public float CurrentChristmasGifts
	{
		get { return LevelForKey("CHRISTMAS_GIFTS_QUANTITY"); }
	}

	/// <summary>
	/// Set to true by ResetData and cleared only by DidFirstRun. It is not part of GetUserData or
	/// IngestUserData.
	/// </summary>
	bool _firstRun = false;
	public bool FirstRun
	{
		get { return _firstRun; }
	}

	public void DidFirstRun()
	{
		_firstRun = false;
	}

	#endregion

	#region Player Settings

	void InitializePlayerData()
	{
		// Seeds a new save. SAVEFILE_VERSION is set to 5, the last version SaveFileMigration
		// handles, so a fresh save skips every migration step. ChangeLevel overwrites, so running
		// this again resets all of these keys.
		_firstRun = true;

		//version
		ChangeLevel(PK.SAVEFILE_VERSION, 5);

		//this needs to be set up to be locked by default
		ChangeLevel(PK.RED_DISP_UNLOCK, 1);
		ChangeLevel(PK.RED_DISP_LEVEL, 1);
		ChangeLevel(PK.RED_DISP_FILLRATE, 1);
		ChangeLevel(PK.RED_DISP_CAPACITY, 1);
		ChangeLevel(PK.RED_DISP_RESTOCK, 1);
		ChangeLevel(PK.YELLOW_DISP_UNLOCK, 1);
		ChangeLevel(PK.YELLOW_DISP_LEVEL, 1);
		ChangeLevel(PK.YELLOW_DISP_FILLRATE, 1);
		ChangeLevel(PK.YELLOW_DISP_CAPACITY, 1);
		ChangeLevel(PK.YELLOW_DISP_RESTOCK, 1);
		ChangeLevel(PK.BLUE_DISP_UNLOCK, 1);
		ChangeLevel(PK.BLUE_DISP_LEVEL, 1);
		ChangeLevel(PK.BLUE_DISP_FILLRATE, 1);
		ChangeLevel(PK.BLUE_DISP_CAPACITY, 1);
		ChangeLevel(PK.BLUE_DISP_RESTOCK, 1);
		ChangeLevel(PK.ORANGE_FILL_UNLOCK, 1);

		//mapScreen
		ChangeLevel(PK.VENUES_UNLOCKED, 1);
		ChangeLevel(PK.VENUE_ACTIVE, 0);
		ChangeLevel(PK.VENUE0_DAYS, 0);
		ChangeLevel(PK.UNLOCK_VENUE0, 1);
		ChangeLevel(PK.DURATION_VENUE0, 1);
		ChangeLevel(PK.PATIENCE_VENUE0, 1);
		ChangeLevel(PK.TIP_VENUE0, 1);
		ChangeLevel(PK.ARRIVAL_VENUE0, 1);
		ChangeLevel(PK.VENUE1_DAYS, 0);
		ChangeLevel(PK.VENUE2_DAYS, 0);
		ChangeLevel(PK.VENUE3_DAYS, 0);
		ChangeLevel(PK.VENUE4_DAYS, 0);

		ChangeLevel(PK.MIXINGCUP_COUNT, 0);

		//furniture levels
		ChangeLevel(PK.FURNITURE_LEVEL, 1);
		ChangeLevel(PK.TABLE_LEVEL, 1);
		ChangeLevel(PK.COUNTER_LEVEL, 1);
		ChangeLevel(PK.GRILL_LEVEL, 1);
		ChangeLevel(PK.CLEANING_LEVEL, 1);

		//show level ad
		ChangeLevel(PK.SHOW_LEVEL_AD, 2);

		//incentive
		ChangeLevel(PK.INCENTIVE_REMAINING, 1000);
	}

	public static PlayerSaveData Instance
	{
		// Static access to the save object that PlayerManager holds; GetUserData reads
		// CurrentCoins through it.
		get { return PlayerManager.Instance.PlayerSaveData; }
	}

	#endregion

	#region Playerinfo Methods

	public void SaveFileMigration()
	{
		//version migration
		//can migrate from old codes & values to new
		if (LevelForKey(PK.SAVEFILE_VERSION) == 0 || LevelForKey(PK.SAVEFILE_VERSION) == 1)
		{
			ChangeLevel(PK.FURNITURE_LEVEL, 1);
			ChangeLevel(PK.SAVEFILE_VERSION, 2);
		}

		//this will split out the values and strings to stats and achv
		if (LevelForKey(PK.SAVEFILE_VERSION) == 2)
		{
			// The stat and achievement tables are rebuilt from _values alone, so anything they
			// held before this step is dropped.
			_statValues = new Hashtable();
			_achvValues = new Hashtable();

			//creates new codes, removes old
			for (int i = 0; i < 7; i++)
			{
				// Renaming first puts "_STATS_" into the goal keys, so the move below sends them
				// to the stat table; for example, "VENUE2_GOAL3" becomes "VENUE2_STATS_GOAL3".
				// This covers venue indices 0 to 6 and goals 1 to 5.
				ReplaceKey("VENUE" + i + "_GOALS_DONE", "VENUE" + i + "_STATS_GOALS_DONE");
				for (int goal = 1; goal < 6; goal++)
				{
					ReplaceKey("VENUE" + i + "_GOAL" + goal, "VENUE" + i + "_STATS_GOAL" + goal);
				}
			}

			//find all values and strings in stats and achv, and move them, and delete from orignal
			List<string> entriesToDelete = new List<string>();
			// Keys are collected and removed afterwards because removing from a Hashtable while
			// enumerating its Keys throws. A key that contains both markers goes to stats, since
			// that test comes first.
			foreach (string key in _values.Keys)
			{
				if (key.Contains("STATS_"))
				{
					_statValues[key] = _values[key];
					entriesToDelete.Add(key);
				}
				else if (key.Contains("ACHV_"))
				{
					_achvValues[key] = _values[key];
					entriesToDelete.Add(key);
				}
			}
			foreach (string key in entriesToDelete)
			{
				_values.Remove(key);
			}

			ChangeLevel(PK.SAVEFILE_VERSION, 3);
		}

        if (LevelForKey(PK.SAVEFILE_VERSION) == 3)
        {
            //Earlier save files would log a full week of customer data. Trim this to only the most recent week's data
            int venuesUnlocked = int.Parse(_values[PK.VENUES_UNLOCKED].ToString());
            string[] stringKeys = new string[] { PK.STATS_DAILY_COINS, PK.STATS_DAILY_GOODS, PK.STATS_DAILY_CUSTOMERS };
            string[] keyPrefixes = new string[venuesUnlocked + 1];
            for (int i = 0; i < venuesUnlocked; i++)
            {
                keyPrefixes[i] = "VENUE" + i + "_";
            }
            keyPrefixes[venuesUnlocked] = string.Empty;
            foreach (string statSuffix in stringKeys)
            {
                foreach (string prefix in keyPrefixes)
                {
                    // GetStringValueForKey stores an empty string for a missing key, and the check
                    // below skips that case.
                    string stat = this.GetStringValueForKey(prefix + statSuffix);
                    if (stat != string.Empty)
                    {
                        string[] vals = stat.Split('/');
                        if (vals.Length > 7)
                        {
                            // Keeps only the last seven entries: a string with 9 parts joins parts
                            // 2 through 8.
                            string newData = string.Join("/", vals, vals.Length - 7, 7);
                            this.SetStringValueForKey(prefix + statSuffix, newData);
                        }
                    }
                }
            }

            ChangeLevel(PK.SAVEFILE_VERSION, 4);
        }

        // Any guest entries that arrived with the save are discarded in this step.
        if (LevelForKey(PK.SAVEFILE_VERSION) == 4)
        {
            //add some defaults for the guest dictionary since it didn't exist before
            _guestValues = new Hashtable();
            //unlock the orange fill for everyone who hadn't unlocked it yet
            if (this.LevelForKey("ORANGE_FILL_UNLOCK") == 0)
            {
                // A missing key reads as 0 and is stored first, so it also counts as locked and is
                // set to 1.
                this.SetKeyValue("ORANGE_FILL_UNLOCK", 1);
            }

            this.ChangeLevel(PK.SAVEFILE_VERSION, 5);
        }
    }

	private void ReplaceKey(string oldKey, string newKey)
	{
		// Moves the value only when the old key exists, and any entry already at newKey is
		// overwritten.
		if (_values.ContainsKey(oldKey))
		{
			_values[newKey] = _values[oldKey];
			_values.Remove(oldKey);
		}
	}

	public int LevelForKey(string key)
	{
		// Reading a missing key stores 0 under it, so lookups add entries that GetUserData later
		// saves.
		if (!_values.ContainsKey(key))
		{
			_values[key] = 0;
		}

		return int.Parse(_values[key].ToString());
	}

	public void SetKeyValue(string key, int level)
	{
		_values[key] = level;
	}

	public void IncrementKey(string key)
	{
		IncrementKey(key, 1);
	}

	public void IncrementKey(string key, int increment)
	{
		// A missing key starts at the increment itself, so SpendRubyGems(3) on a new save leaves
		// -3.
		if (_values.ContainsKey(key))
		{
			int val = int.Parse(_values[key].ToString());
			val += increment;
			_values[key] = val;
		}
		else
		{
			_values[key] = increment;
		}
	}

	public void ChangeLevel(string key, int level)
	{
		// Same as SetKeyValue: it overwrites unconditionally.
		_values[key] = level;
	}

	public float FloatForKey(string key)
	{
		if (!_values.ContainsKey(key))
		{
			_values[key] = 0f;
		}

		return float.Parse(_values[key].ToString());
	}

	public void SetFloatValue(string key, float level)
	{
		_values[key] = level;
	}

	public void IncrementFloat(string key, float increment)
	{
		if (_values.ContainsKey(key))
		{
			float val = float.Parse(_values[key].ToString());
			val += increment;
			_values[key] = val;
		}
		else
		{
			_values[key] = increment;
		}
	}

	private void ChangeLevel(string key, string value)
	{
		// Unlike the int overload, this one only adds: it never replaces an existing string.
		if (!_stringValues.ContainsKey(key))
		{
			_stringValues.Add(key, value);
		}
	}

	public string GetStringValueForKey(string key)
	{
		// A missing key is stored as an empty string, and the version 3 migration tests for that
		// value.
		if (!_stringValues.ContainsKey(key))
		{
			_stringValues[key] = string.Empty;
		}

		return (string)_stringValues[key];
	}

	public void SetStringValueForKey(string key, string value)
	{
		_stringValues[key] = value;
	}

	public void AppendUpgradeString(string key, string append)
	{
		// Keeps a rolling list of at most seven slash-separated entries. With fewer than seven
		// parts the new entry is appended; otherwise the first part is dropped by splitting once
		// at the first '/'. Adding "h" to "a/b/c/d/e/f/g" gives "b/c/d/e/f/g/h".
		if (!_stringValues.ContainsKey(key) || _stringValues[key] == (object)string.Empty)
		{
			_stringValues[key] = append;
		}
		else
		{
			if (GetStringValueForKey(key).Split('/').Length < 7)
			{
				_stringValues[key] = _stringValues[key] + ("/" + append);
			}
			else
			{
				_stringValues[key] = GetStringValueForKey(key).Split("/".ToCharArray(), 2)[1] + "/" + append;
			}
		}
	}

	#endregion

	#region stats

	//base stats
	public int GetStatInt(string key)
	{
		// The same read-stores-zero rule as LevelForKey, applied to the stat table.
		if (!_statValues.ContainsKey(key))
		{
			_statValues[key] = 0;
		}

		return int.Parse(_statValues[key].ToString());
	}
	
	public float GetStatFloat(string key)
	{
		if (!_statValues.ContainsKey(key))
		{
			_statValues[key] = 0f;
		}

		return float.Parse(_statValues[key].ToString());
	}

	public void SetStatValue(string key, int level)
	{
		_statValues[key] = level;
	}

	public void SetStatValueFloat(string key, float level)
	{
		_statValues[key] = level;
	}

	public void IncrementStat(string key, int increment)
	{
		// As with IncrementKey, a missing stat starts at the increment.
		if (_statValues.ContainsKey(key))
		{
			int val = int.Parse(_statValues[key].ToString());
			val += increment;
			_statValues[key] = val;
		}
		else
		{
			_statValues[key] = increment;
		}
	}

	public void IncrementStatFloat(string key, float increment)
	{
		if (_statValues.ContainsKey(key))
		{
			float val = float.Parse(_statValues[key].ToString());
			val += increment;
			_statValues[key] = val;
		}
		else
		{
			_statValues[key] = increment;
		}
	}

	//achv
	public int GetAchievementLevel(string key)
	{
		if (!_achvValues.ContainsKey(key))
		{
			_achvValues[key] = 0;
		}

		return int.Parse(_achvValues[key].ToString());
	}

	public void AchievementComplete(string key)
	{
		// Completion is marked by storing 1; GetAchievementLevel reads 0 until then.
		_achvValues[key] = 1;
	}

	//guest
	public int GetGuestLevel(string key)
	{
		// A missing guest key is stored as 0 and returned.
		if (!_guestValues.ContainsKey(key))
		{
			_guestValues[key] = 0;
		}

		return int.Parse(_guestValues[key].ToString());
	}

	public void SetGuestLevel(string key, int level)
	{
		_guestValues[key] = level;
	}

	#endregion

	#region shopDisplayData

	public bool HasShopItemAlreadyShown(string key)
	{
		// Only the key's presence matters; the stored value is never read.
		if (_shopValues.ContainsKey(key))
		{
			return true;
		}

		return false;
	}

	public void ShopItemShown(string key)
	{
		_shopValues[key] = 1;
	}

	#endregion

	#region venue tracking

	public int GetCurrentVenue()
	{
		return LevelForKey(PK.VENUE_ACTIVE);
	}

	public int GetDaysForCurrentVenue()
	{
		// Builds the key from the active venue index, so venue 2 reads "VENUE2_DAYS".
		return LevelForKey("VENUE" + GetCurrentVenue() + "_DAYS");
	}

	public int GetDaysForVenue(int index)
	{
		return LevelForKey("VENUE" + index + "_DAYS");
	}

	public int GetUnlockedVenuesCount()
	{
		return LevelForKey(PK.VENUES_UNLOCKED);
	}

	public int GetAllDaysCompleted()
	{
		int retVal = 0;
		// Sums VENUE0_DAYS through VENUE6_DAYS whatever the unlocked count is, and stores 0 for
		// any missing key along the way.
		for (int i = 0; i < 7; i++)
		{
			retVal += GetDaysForVenue(i);
		}

		return retVal;
	}

	#endregion

	#region analytics additions

	public bool CheckSaveSimilarities(PlayerSaveData otherSave)
	{
		// True only when coins, total gems and total days all match exactly; the float values are
		// compared with ==.
		return CurrentCoins == otherSave.CurrentCoins && CurrentGems == otherSave.CurrentGems // the player info defaults to null or 0 , so the saves are not similar in desired query
			&& GetAllDaysCompleted() == otherSave.GetAllDaysCompleted();
	}

	public void EarnRubyGems(int quantity)
	{
		IncrementKey("BOOSTER1_QUANTITY", quantity);
	}

	public void EarnSapphireGems(int quantity)
	{
		IncrementKey("BOOSTER2_QUANTITY", quantity);
	}

	public void SpendRubyGems(int quantity)
	{
		IncrementKey("BOOSTER1_QUANTITY", quantity * -1);
	}

	public void SpendSapphireGems(int quantity)
	{
		IncrementKey("BOOSTER2_QUANTITY", quantity * -1);
	}

    public void EarnEasterEggs(int quantity)
    {
        IncrementKey("EASTER_EGGS_QUANTITY", quantity);
    }

    public void SpendEasterEggs(int quantity)
    {
        IncrementKey("EASTER_EGGS_QUANTITY", quantity * -1);
    }

    public void EarnHalloweenPumpkins(int quantity)
    {
        IncrementKey("HALLOWEEN_PUMPKINS_QUANTITY", quantity);
    }

    public void SpendHalloweenPumpkins(int quantity)
    {
        IncrementKey("HALLOWEEN_PUMPKINS_QUANTITY", quantity * -1);
    }

    public void EarnChristmasGifts(int quantity)
    {
        IncrementKey("CHRISTMAS_GIFTS_QUANTITY", quantity);
    }

    public void SpendChristmasGifts(int quantity)
    {
        IncrementKey("CHRISTMAS_GIFTS_QUANTITY", quantity * -1);
    }

    public void DisableAds()
	{
		// Sets a flag key to 1 in _values, and nothing in this class clears it again.
		SetKeyValue("ADS_DISABLED", 1);
	}

    public void PurchaseEventLoot()
    {
        SetKeyValue("CHRISTMAS_LOOT_PURCHASED", 1);
    }

	#endregion

}
