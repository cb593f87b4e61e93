using UnityEngine;
using UnityEngine.UI;
using Lanretor.AssetLoader;
using SmartLocalization.Editor;
using TalnoRa.UI;
using Bribedex;

/// <summary>
/// Venue screen opened from a map venue. An unlocked venue offers its day, played by the Game
/// scene for the venue saved as VENUE_ACTIVE, and its upgrades in the shop's Venues tab. The next
/// venue can be bought here once the map shows it, that is once the venue before it has enough
/// days.
/// </summary>
public class VenueFrame : ScalingFrame {

	[SerializeField] private VenueList venueList;
	[SerializeField] private LocalizedText nameText;
	[SerializeField] private LocalizedText descriptionText;
	[SerializeField] private Image thumbnail;
	[SerializeField] private Text daysText;
	[SerializeField] private GameObject playButton;
	[SerializeField] private GameObject upgradesButton;
	[SerializeField] private GameObject buyButton;
	[SerializeField] private ShopPrice price;
	[SerializeField] private GameObject lockedPanel;
	[SerializeField] private GameObject purchaseModalPrefab;

	private static readonly string[] upgradeKeys = { "DURATION_VENUE", "PATIENCE_VENUE", "TIP_VENUE", "ARRIVAL_VENUE" };

	private int venueIndex;
	private VenueData venueData;

	public void SetVenue(int index) {
		venueIndex = index;
		venueData = venueList.GetVenueForIndex(index);

		nameText.SetKey("VenueName." + venueData.name);
		descriptionText.SetKey(venueData.description);
		daysText.text = PlayerSaveData.Instance.GetDaysForVenue(index).ToString();

		thumbnail.enabled = false;
		if (venueData.thumbnail != null && !string.IsNullOrEmpty(venueData.thumbnail.assetBundleName)) {
			AssetLoader.Instance.LoadAssetBundle(venueData.thumbnail.assetBundleName, DidLoadThumbnail);
		}

		RefreshState();
	}

	private void DidLoadThumbnail(string bundleName) {
		// The frame may have closed before the bundle arrived.
		if (thumbnail == null) {
			return;
		}
		thumbnail.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(venueData.thumbnail.assetName, typeof(Sprite));
		thumbnail.enabled = thumbnail.sprite != null;
	}

	/// <summary>
	/// VENUES_UNLOCKED counts the venues bought, so only the venue right after them can be bought.
	/// MapVenue sets VENUE{n}_ISSHOWN once the venue before it has enough days.
	/// </summary>
	private void RefreshState() {
		int unlocked = PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED");
		bool isUnlocked = unlocked > venueIndex;
		bool canBuy = unlocked == venueIndex && PlayerSaveData.Instance.LevelForKey("VENUE" + venueIndex + "_ISSHOWN") == 1;

		playButton.SetActive(isUnlocked);
		upgradesButton.SetActive(isUnlocked);
		buyButton.SetActive(canBuy);
		lockedPanel.SetActive(!isUnlocked && !canBuy);

		if (canBuy) {
			price.SetData(venueData.cost, venueData.rubyCost, venueData.sapphireCost);
		}
	}

	public void DidPressPlay() {
		PlayerSaveData.Instance.SetKeyValue("VENUE_ACTIVE", venueIndex);

		PPFrameManager.Instance.HideAll(true);
		PPFrameManager.Instance.NavigateToScene("Game");
	}

	public void DidPressUpgrades() {
		PPFrameManager.Instance.ShowShop(ShopItemCategory.Venues, venueIndex);
	}

	public void DidPressBuy() {
		PlayerSaveData save = PlayerSaveData.Instance;

		if (save.CurrentCoins < venueData.cost) {
			ShowPurchaseModal(CurrencyType.Coins);
			return;
		}
		if (save.CurrentRubies < venueData.rubyCost) {
			ShowPurchaseModal(CurrencyType.Ruby);
			return;
		}
		if (save.CurrentSapphires < venueData.sapphireCost) {
			ShowPurchaseModal(CurrencyType.Sapphire);
			return;
		}

		save.SpendCoins(venueData.cost);
		save.SpendRubyGems(venueData.rubyCost);
		save.SpendSapphireGems(venueData.sapphireCost);

		save.SetKeyValue("VENUES_UNLOCKED", venueIndex + 1);
		save.SetKeyValue("UNLOCK_VENUE" + venueIndex, 1);
		// A bought venue starts each upgrade at level 1, as venue 0 does in a new save.
		foreach (string upgradeKey in upgradeKeys) {
			if (save.LevelForKey(upgradeKey + venueIndex) < 1) {
				save.SetKeyValue(upgradeKey + venueIndex, 1);
			}
		}
		PlayerManager.Instance.Save();

		EventManager.Instance.TriggerEvent(new MapVenue.VenuePurchaseEvent());
		EventManager.Instance.TriggerEvent(new RefreshCurrencyEvent());

		RefreshState();
	}

	private void ShowPurchaseModal(CurrencyType type) {
		GameObject modalObject = Instantiate(purchaseModalPrefab);
		modalObject.transform.SetParent(transform);
		modalObject.transform.localScale = Vector3.one;
		(modalObject.transform as RectTransform).offsetMin = Vector2.zero;
		(modalObject.transform as RectTransform).offsetMax = Vector2.zero;

		ShopPurchaseModal modal = modalObject.GetComponent<ShopPurchaseModal>();
		modal.SetFrame(this);
		modal.SetPurchaseData(type);
	}

	public void DidPressCoins() {
		CloseToMap();
		PPFrameManager.Instance.ShowInAppCoins();
		SetBlur(true);
	}

	public void DidPressGems() {
		CloseToMap();
		PPFrameManager.Instance.ShowInAppGems();
		SetBlur(true);
	}

	public override void DidPressBack() {
		base.DidPressBack();
		CloseToMap();
		SetBlur(false);
	}

	/// <summary>
	/// MapVenue hid the map and the coin HUD under it; closing this frame brings the map back
	/// through its focus and shows the HUD again.
	/// </summary>
	private void CloseToMap() {
		PPFrameManager.Instance.HideCurrent(true);
		Lanretor.UI.Frame below = PPFrameManager.Instance.FrameFromTop(1);
		if (below != null) {
			below.Show(true);
		}
	}

	private void SetBlur(bool shown) {
		GameObject blur = GameObject.FindGameObjectWithTag("BlurBackground");
		if (blur != null && blur.GetComponent<BlurShaderPanel>() != null) {
			if (shown) {
				blur.GetComponent<BlurShaderPanel>().ShowBlur(true);
			}
			else {
				blur.GetComponent<BlurShaderPanel>().HideBlur(true);
			}
		}
	}
}
