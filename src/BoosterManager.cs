using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up the venue's gem bags from the save. The i-th gem unlock key of the venue, when owned,
/// fills makers[i] with its booster and the player's gems of that kind: booster n's stock is the
/// save value BOOSTERn_QUANTITY (rubies for booster 1, sapphires for booster 2). The unlocked
/// boosters are the ones orders may ask for.
/// </summary>
public class BoosterManager : MonoBehaviour, IFrameLoad
{
	[SerializeField]
	private BoosterList boosterList;
	[SerializeField]
	private OrderAvailabilityList availabilityList;
	[SerializeField]
	private BoosterMaker[] makers;

	private List<BoosterMaker> activeMakers = new List<BoosterMaker>();
	private List<BoosterDetail> activeDetails = new List<BoosterDetail>();

	public void Load() {
		BoosterDetail[] details = UnlockedDetails();
		List<string> available = new List<string>();
		activeMakers.Clear();
		activeDetails.Clear();

		for (int i = 0; i < makers.Length; i++) {
			if (details[i] == null) {
				makers[i].gameObject.SetActive(false);
				continue;
			}
			makers[i].gameObject.SetActive(true);
			makers[i].posIndex = i;
			makers[i].bag = boosterList.AssetsForBag();
			makers[i].SetBoosterDetail(details[i]);
			makers[i].SetQuantity(PlayerSaveData.Instance.LevelForKey(QuantityKey(details[i])));

			activeMakers.Add(makers[i]);
			activeDetails.Add(details[i]);
			available.Add(details[i].key);
		}

		GameManager.Instance.SetAvailableBoosters(available);
	}

	/// <summary>
	/// Writes the gems left in each bag back to the player's stock.
	/// </summary>
	public void SaveBoosters() {
		for (int i = 0; i < activeMakers.Count; i++) {
			PlayerSaveData.Instance.SetKeyValue(QuantityKey(activeDetails[i]), activeMakers[i].GetQuantity());
		}
	}

	public List<string> AssetsToLoad() {
		List<string> bundles = new List<string>();
		foreach (BoosterDetail detail in UnlockedDetails()) {
			if (detail == null) {
				continue;
			}
			foreach (string bundle in new string[] { boosterList.AssetsForBag().assetBundleName, detail.gemSprites.assetBundleName, detail.thumbnail.assetBundleName }) {
				if (!string.IsNullOrEmpty(bundle)) {
					bundles.Add(bundle);
				}
			}
		}
		return bundles;
	}

	/// <summary>
	/// One entry per bag slot: the booster unlocked there, or null.
	/// </summary>
	private BoosterDetail[] UnlockedDetails() {
		string[] unlockKeys = availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).gemKeys;
		return System.Array.ConvertAll(availabilityList.UnlockedItemKeys(unlockKeys, makers.Length), key => key == null ? null : boosterList.BoosterDetailForKey(key));
	}

	private static string QuantityKey(BoosterDetail detail) {
		return "BOOSTER" + (detail.index + 1) + "_QUANTITY";
	}
}
