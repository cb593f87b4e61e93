/*
 * Displays one purchasable store entry. SetInAppData fills the name key, quantity, badge,
 * buy-button variant and fallback price text, then starts a bundle load whose callback sets the
 * images. The panel can later overwrite the price texts with store prices. The buy button opens
 * offers for the two free product IDs and sends every other item to inAppSource with a prefixed
 * product ID.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Bribedex;
using TalnoRa;
using Facebook.Unity;

using Lanretor.AssetLoader;
using SmartLocalization.Editor;

public class InAppItem : MonoBehaviour {

	[SerializeField]private LocalizedText itemName;
	[SerializeField]private Image itemImage;
	[SerializeField]private Image currencyThumbnail;
	[SerializeField]private Text coinsCount;
	[SerializeField]private GameObject priceParent;
	[SerializeField]private GameObject priceContainer;
	[SerializeField]private Image buyButton;
	[SerializeField]private Text itemPrice;
	[SerializeField]private Image badgeImage;
	[SerializeField]private GameObject regularBuyButton;
	[SerializeField]private GameObject saleBuyButton;
	[SerializeField]private Text saleItemPrice;
	[SerializeField]private Text prevItemPrice;

	private InAppData inAppData;
	public IInAppItemSource inAppSource;

	public AssetPlacer placer;

	public void Awake() {
		placer.ReplaceAssets(null);
	}

	/// <summary>
	/// Runs when the bundle requested in SetInAppData has loaded, so it relies on inAppData already
	/// being set. Only Coins and Gems items get a currency thumbnail; any other type keeps the
	/// prefab's sprite.
	/// </summary>
	private void DidLoadBundle(string bundlename) {
		itemImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(inAppData.image.assetName, typeof(Sprite));
		itemImage.SetNativeSize();
		if (inAppData.type == InAppType.Coins) {
			currencyThumbnail.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("universal_coin", typeof(Sprite));
			currencyThumbnail.SetNativeSize();
		} else if (inAppData.type == InAppType.Gems) {
			currencyThumbnail.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("universal_gems", typeof(Sprite));
			currencyThumbnail.SetNativeSize();
		}
	}

	public void SetInAppData(InAppData data) {
		inAppData = data;
		itemName.localizedKey = "InAppItem." + data.name;

		AssetLoader.Instance.LoadAssetBundle(data.image.assetBundleName, DidLoadBundle);

		coinsCount.text = TalnoRa.Constants.Constants.FormattedCoins(data.quantity);
		SetType(data.itemType);
		if (data.onSale) {
			regularBuyButton.SetActive(false);
			saleBuyButton.SetActive(true);
		} else {
			regularBuyButton.SetActive(true);
			saleBuyButton.SetActive(false);
		}
		// A badge type outside these four leaves the badge in its previous state. SetNativeSize
		// runs in every case, including when the badge is hidden.
		if (data.badgeType == InAppBadgeType.None) {
			badgeImage.gameObject.SetActive(false);
		} else if (data.badgeType == InAppBadgeType.MostPopular) {
			badgeImage.gameObject.SetActive(true);
			badgeImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("inapp_badge_most_popular", typeof(Sprite));
		} else if (data.badgeType == InAppBadgeType.BestValue) {
			badgeImage.gameObject.SetActive(true);
			badgeImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("inapp_badge_best_value", typeof(Sprite));
		} else if (data.badgeType == InAppBadgeType.FiftyOff) {
			badgeImage.gameObject.SetActive(true);
			badgeImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("inapp_badge_fifty_off", typeof(Sprite));
		}
		badgeImage.SetNativeSize();

		// These dollar-prefixed values are fallbacks that UpdatePrice or UpdateSalePrice can
		// replace once store prices are known.
		if (data.onSale) {
			saleItemPrice.text = "$" + data.saleCost;
			prevItemPrice.text = "$" + data.cost;
		} else {
			if(data.priceString.Length > 0) {
				itemPrice.text = SmartLocalization.LanguageManager.Instance.GetTextValue("Common.FREE");
			} else {
				itemPrice.text = "$" + data.cost;
			}
		}
	}

	/// <summary>
	/// Regular items get a gold name colour (255, 207, 105 scaled to 0–1) and the green button.
	/// Other types get a white name and the square button, hide the price container and move the
	/// image to x = 0 while keeping its y. Nothing here reactivates the container or restores x.
	/// </summary>
	private void SetType(InAppItemType type) {
		if (type == InAppItemType.Regular) {
			itemName.GetComponent<Text>().color = new Color(255f/255f, 207f/255f, 105f/255f);
			buyButton.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("baseui_green_button", typeof(Sprite));
		}else {
			itemName.GetComponent<Text>().color = Color.white;
			buyButton.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("baseui_square_button", typeof(Sprite));
			priceContainer.SetActive(false);
			itemImage.rectTransform.localPosition = new Vector3(0, itemImage.rectTransform.localPosition.y, 0);
		}
	}

	public InAppData GetInAppData() {
		return inAppData;
	}

	public void DidPressBuyButton() {
		// The free IDs open offers instead of starting a purchase. For sale items, the sale
		// product ID is the one bought.
		if (this.inAppData.productID == "coins_free") {
			PPFrameManager.Instance.ShowOffers(InAppType.Coins);
		} else if(this.inAppData.productID == "gems_free") {
			PPFrameManager.Instance.ShowOffers(InAppType.Gems);
		} else {
			inAppSource.BuyItem(Balance.AddProductIdPrefix(this.inAppData.onSale ? this.inAppData.saleProductID : this.inAppData.productID));
		}
	}

	/// <summary>
	/// Sets only the regular price label. Sale items use UpdateSalePrice for both of their labels.
	/// </summary>
	public void UpdatePrice(string price) {
		itemPrice.text = price;
	}
	public void UpdateSalePrice(string salePrice, string regularPrice) {
		saleItemPrice.text = salePrice;
		prevItemPrice.text = regularPrice;
	}

	// Social buttons

	private void TryFriendsCallback() {
		
	}

	private void TryLikeCallback(bool callback) {
		if (FB.IsLoggedIn ) {
		}
	}

	/// <summary>
	/// Grants 100 coins once per save. The "FB_CONNECTED" value acts as a flag: 0 or less means not
	/// yet rewarded, and 1 is stored afterwards. The refresh event then lets currency displays
	/// update.
	/// </summary>
	private void DidFBConnect() {
		if(FB.IsLoggedIn) {
			int result = PlayerSaveData.Instance.LevelForKey("FB_CONNECTED");
			if(result <= 0) {
				PlayerSaveData.Instance.EarnCoins(100f);
				PlayerSaveData.Instance.SetKeyValue("FB_CONNECTED", 1);
				Singleton<EventManager>.Instance.TriggerEvent(new RefreshCurrencyEvent());
			}
		}
	}

	public void DidFBLike() {
	}

	public void DidFBInvite() {
	}

}
