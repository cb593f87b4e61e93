/*
 * Coin count whose setter raises a notice only on a real change; GetUserData writes it in
 * invariant culture, and IngestUserData reads it back only when the record parses as an integer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Lanretor.PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// The save of the PlayFab demo scene: a coin count that syncs with the cloud as "Coins".
/// </summary>
[Serializable]
public class SaveDataDemo : PlayFabData {

	private int _coins;

	public int Coins {
		get { return _coins; }
		set {
			if (value != _coins) {
				_coins = value;
				// The setter's method name is set_Coins, so dropping its first four characters
				// gives "Coins" as the changed property's name.
				NotifyPropertyChanged(MethodBase.GetCurrentMethod().Name.Substring(4));
			}
		}
	}

	public override Dictionary<string, string> GetUserData() {
		Dictionary<string, string> data = base.GetUserData();
		data.Add("Coins", _coins.ToString(CultureInfo.InvariantCulture));
		return data;
	}

	public override void IngestUserData(Dictionary<string, UserDataRecord> userData) {
		base.IngestUserData(userData);
		UserDataRecord coinsRecord;
		int coins;
		// A missing or unparsable record leaves the current count as it is.
		if (userData.TryGetValue("Coins", out coinsRecord) && int.TryParse(coinsRecord.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out coins)) {
			Coins = coins;
		}
	}
}
