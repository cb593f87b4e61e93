/*
 * Editor-made asset that turns player upgrade levels into gameplay values. Shared values such as
 * mixing cup count come from one UpgradeString each and take a level from the caller. The
 * per-venue values (day duration, patience, tip, arrival rate) are arrays with one UpgradeString
 * per venue. They read the active venue index from the "VENUE_ACTIVE" save key and build that
 * venue's own upgrade key from it. Each array therefore needs an entry for every venue index the
 * save data can hold.
 */
using UnityEngine;
using Lanretor.AssetLocation;

[CreateAssetMenu(fileName = "MiscellaneousList", menuName = "ScriptableObjects/MiscellaneousList")]
public class MiscellaneousList : ScriptableObject {

	[SerializeField]
	private VenueList venueList;
	[SerializeField]
	private UpgradeString mixingCupCount;
	[SerializeField]
	private UpgradeString cleaningTime;
	[SerializeField]
	private UpgradeString cookingTimeReduction;
	[SerializeField]
	private UpgradeString tableTipIncrease;
	[SerializeField]
	private UpgradeString counterPatienceIncrease;

	[SerializeField]
	private UpgradeString[] dayDuration;
	[SerializeField]
	private UpgradeString[] patienceBonus;
	[SerializeField]
	private UpgradeString[] tipBonus;
	[SerializeField]
	private UpgradeString[] arrivalRate;

	public int GetMixingCupsForLevel(int level) {
		int value = mixingCupCount.GetIntForLevel(level);
		return value;
	}

	public float GetCleaningTimeForLevel(int level) {
		float value = cleaningTime.GetFloatForLevel(level);
		return value;
	}

	public float GetCookingTimeReductionForLevel(int level) {
		float value = cookingTimeReduction.GetFloatForLevel(level);
		return value;
	}

	public float GetTableTipIncreaseForLevel(int level) {
		float value = tableTipIncrease.GetFloatForLevel(level);
		return value;
	}

	public float GetCounterPatienceIncreaseForLevel(int level) {
		float value = counterPatienceIncrease.GetFloatForLevel(level);
		return value;
	}

	/// <summary>
	/// Returns the day length before any duration upgrade: a positive override from the venue list
	/// wins, otherwise the active venue's entry at upgrade level 1.
	/// </summary>
	public float GetBaseDayDuration() {
		int currentLevel = PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE");
		if (venueList.GetDayDurationOverride() > 0) {
			return venueList.GetDayDurationOverride();
		}

		return dayDuration[currentLevel].GetFloatForLevel(1);
	}

	public float GetCurrentDayDuration() {
		int currentLevel = PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE");
		// The upgrade key is suffixed with the venue index, e.g. venue 2 reads "DURATION_VENUE2".
		int tabDurationLevel = PlayerSaveData.Instance.LevelForKey("DURATION_VENUE" + currentLevel);
 
		// A positive venue-list override ignores the purchased duration level entirely.
		if(venueList.GetDayDurationOverride() > 0) {
			return venueList.GetDayDurationOverride();
		}

		return dayDuration[currentLevel].GetFloatForLevel(tabDurationLevel);
	}

	/// <summary>
	/// Same venue-index pattern as day duration, with keys such as "PATIENCE_VENUE0"; there is no
	/// override check here.
	/// </summary>
	public float GetCurrentPatienceBonus() {
		int currentLevel = PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE");
		int patienceBonusLevel = PlayerSaveData.Instance.LevelForKey("PATIENCE_VENUE" + currentLevel);
		return patienceBonus[currentLevel].GetFloatForLevel(patienceBonusLevel);
	}

	public float GetCurrentTipBonus() {
		int currentLevel = PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE");
		int tipBonusLevel = PlayerSaveData.Instance.LevelForKey("TIP_VENUE" + currentLevel);
		return tipBonus[currentLevel].GetFloatForLevel(tipBonusLevel);
	}

	public float GetCurrentArrivalRateReduction() {
		int currentLevel = PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE");
		int arrivalBonusLevel = PlayerSaveData.Instance.LevelForKey("ARRIVAL_VENUE" + currentLevel);
		return arrivalRate[currentLevel].GetFloatForLevel(arrivalBonusLevel);
	}
}
