using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sets up the venue's condiment and garnish containers from the save. The i-th condiment (or
/// garnish) unlock key of the venue, when owned, fills condimentMakers[i] (or garnishMakers[i])
/// with its add-on at the saved upgrade levels and the stock left at the end of the last day.
/// The unlocked add-ons are the ones orders may ask for.
/// </summary>
public class AddOnManager : MonoBehaviour, IFrameLoad
{
	[SerializeField]
	private OrderAvailabilityList availabilityList;
	[SerializeField]
	private AddOnMaker[] condimentMakers;
	[SerializeField]
	private AddOnMaker[] garnishMakers;

	private List<AddOnMaker> activeMakers = new List<AddOnMaker>();
	private List<string> activeKeys = new List<string>();

	public void Load() {
		OrderAvailabilityData venueItems = availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue());
		activeMakers.Clear();
		activeKeys.Clear();
		SetUpMakers(condimentMakers, venueItems.condimentKeys);
		SetUpMakers(garnishMakers, venueItems.garnishKeys);
		GameManager.Instance.SetAvailableAddOns(new List<string>(activeKeys));
	}

	/// <summary>
	/// Stores how much of each container was used, so the next day starts with the stock left.
	/// </summary>
	public void SaveAddons() {
		for (int i = 0; i < activeMakers.Count; i++) {
			PlayerSaveData.Instance.SetKeyValue(activeKeys[i] + "_USED", activeMakers[i].UsedAmount());
		}
	}

	public List<string> AssetsToLoad() {
		OrderAvailabilityData venueItems = availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue());
		List<string> bundles = new List<string>();
		foreach (string key in availabilityList.UnlockedItemKeys(venueItems.condimentKeys, condimentMakers.Length)) {
			AddBundles(bundles, key);
		}
		foreach (string key in availabilityList.UnlockedItemKeys(venueItems.garnishKeys, garnishMakers.Length)) {
			AddBundles(bundles, key);
		}
		return bundles;
	}

	private void SetUpMakers(AddOnMaker[] makers, string[] unlockKeys) {
		string[] keys = availabilityList.UnlockedItemKeys(unlockKeys, makers.Length);
		for (int i = 0; i < makers.Length; i++) {
			if (keys[i] == null) {
				makers[i].gameObject.SetActive(false);
				continue;
			}
			makers[i].gameObject.SetActive(true);
			makers[i].SetAddOnDetail(GameManager.Instance.AddOnDetailForKey(keys[i]));
			makers[i].SetUsedAmount(PlayerSaveData.Instance.LevelForKey(keys[i] + "_USED"));
			activeMakers.Add(makers[i]);
			activeKeys.Add(keys[i]);
		}
	}

	private static void AddBundles(List<string> bundles, string key) {
		if (key == null) {
			return;
		}
		AddOnDetail detail = GameManager.Instance.AddOnDetailForKey(key);
		foreach (string bundle in new string[] { detail.thumbnail.assetBundleName, detail.fillSprites.assetBundleName, detail.containerDesign.assetBundleName }) {
			if (!string.IsNullOrEmpty(bundle)) {
				bundles.Add(bundle);
			}
		}
	}
}
