using System.Collections.Generic;
using UnityEngine;
using Lanretor.Touch;

/// <summary>
/// Sets up the venue's dispensers from the save. Slot i serves the venue's i-th dispenser unlock
/// key (an empty key leaves the slot unused) with DispenserList blueprint i, the upgrade levels
/// named by its DispenserKeys and the stock left at the end of the last day. The fills that can
/// be ordered are the dispensed colours and the mixes of them whose unlockKey is owned.
/// </summary>
public class DispenserManager : MonoBehaviour, IFrameLoad
{
	[SerializeField]
	private DispenserList dispenserList;
	[SerializeField]
	private OrderAvailabilityList availabilityList;
	[SerializeField]
	private Dispenser[] dispensers;
	/// <summary>
	/// Where a cup goes once it is filled; none leaves it standing in the dispenser.
	/// </summary>
	[SerializeField]
	private DropArea fillTarget;

	private DispenserKeys[] slotKeys;

	public void Load() {
		slotKeys = UnlockedSlots();
		List<short> available = new List<short>();

		for (int i = 0; i < dispensers.Length; i++) {
			Dispenser dispenser = dispensers[i];
			if (slotKeys[i] == null) {
				dispenser.gameObject.SetActive(false);
				continue;
			}

			DispenserLevelList levels = LevelsFor(slotKeys[i]);
			DispenserParameters parameters = dispenserList.BlueprintForIndex(i).ParametersForLevelList(levels);

			dispenser.gameObject.SetActive(true);
			dispenser.posIndex = i;
			dispenser.SetDispenserParams(parameters);
			dispenser.SetUsedFill(PlayerSaveData.Instance.LevelForKey(UsedKey(slotKeys[i])));
			dispenser.SetDispenserDetail(dispenserList.DispenserDetailForLevel(levels));
			dispenser.SetDropTarget(fillTarget);

			if (!available.Contains(parameters.fillKey)) {
				available.Add(parameters.fillKey);
			}
		}

		AddMixes(available);
		GameManager.Instance.SetAvailableFills(available);
	}

	/// <summary>
	/// Stores how much each dispenser used, so the next day starts with the stock that was left.
	/// </summary>
	public void SaveFills() {
		if (slotKeys == null) {
			return;
		}
		for (int i = 0; i < dispensers.Length; i++) {
			if (slotKeys[i] != null) {
				PlayerSaveData.Instance.SetKeyValue(UsedKey(slotKeys[i]), dispensers[i].UsedFills());
			}
		}
	}

	public List<string> AssetsToLoad() {
		List<string> bundles = new List<string>();
		DispenserKeys[] keys = UnlockedSlots();
		for (int i = 0; i < keys.Length; i++) {
			if (keys[i] == null) {
				continue;
			}
			DispenserDetail detail = dispenserList.DispenserDetailForLevel(LevelsFor(keys[i]));
			bundles.Add(detail.dispenserAssets.assetBundleName);
			bundles.Add(detail.tapAssets.assetBundleName);
		}
		return bundles;
	}

	/// <summary>
	/// One entry per dispenser slot: the keys of the dispenser unlocked there, or null.
	/// </summary>
	private DispenserKeys[] UnlockedSlots() {
		string[] unlockKeys = availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).dispenserKeys;
		return System.Array.ConvertAll(availabilityList.UnlockedItemKeys(unlockKeys, dispensers.Length), key => key == null ? null : dispenserList.GetDispenserKeys(key));
	}

	private static DispenserLevelList LevelsFor(DispenserKeys keys) {
		return new DispenserLevelList(
			PlayerSaveData.Instance.LevelForKey(keys.qualityLevelKey),
			PlayerSaveData.Instance.LevelForKey(keys.capacityLevelKey),
			PlayerSaveData.Instance.LevelForKey(keys.restockLevelKey),
			PlayerSaveData.Instance.LevelForKey(keys.fillRateLevelKey));
	}

	private static string UsedKey(DispenserKeys keys) {
		return keys.dispenserKey + "_USED";
	}

	/// <summary>
	/// Adds every recipe that mixes only dispensed colours and is unlocked.
	/// </summary>
	private static void AddMixes(List<short> available) {
		int colours = 0;
		foreach (short fillKey in available) {
			colours |= fillKey;
		}
		for (short value = 1; value < 32; value++) {
			if ((value & ~colours) != 0 || available.Contains(value)) {
				continue;
			}
			Fill fill = GameManager.Instance.FillForKey(value);
			if (fill == null || fill.FillValue != value || fill.GetComplexity() < 2) {
				continue;
			}
			if (string.IsNullOrEmpty(fill.unlockKey) || PlayerSaveData.Instance.LevelForKey(fill.unlockKey) > 0) {
				available.Add(value);
			}
		}
	}
}
