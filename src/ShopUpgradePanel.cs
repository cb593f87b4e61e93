/*
 * Shows one shop entry, either a single upgrade item or a group of items, with a rating row per
 * item, a preview image, the summed next-level price in coins, rubies and sapphires, and a buy
 * button. Each SetPanelData overload zeroes the price totals and calls UpdateRatingRow per item,
 * which adds that item's next-level prices; UpdatePrices and UpdateBuyButton then read the totals.
 * A thumbnail that is not loaded yet starts a bundle load counted in assetsToLoad, and the rows
 * are rebuilt once the count returns to zero. Start must run before SetPanelData, because
 * UpdatePrices uses the price widget that Start picks.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using SmartLocalization.Editor;
using Bribedex;
using System.Collections.Generic;

public class ShopUpgradePanel : MonoBehaviour {
		[SerializeField] private TalnoRa.UI.ShopFrame shopframe;
		[SerializeField] private ShopPanel shopPanel;
		[SerializeField] private LocalizedText titleText;
		[SerializeField] private Image thumbnail;
		[SerializeField] private Button buyButton;
		[SerializeField] private LocalizedText buyButtonText;
		[SerializeField] private LocalizedText detailsText;
		
		[SerializeField] private GameObject purchaseModalPrefab;
		
		[SerializeField] private ShopPrice shopPriceRegular;
		[SerializeField] private ShopPrice shopPriceSmall;
	
		/// <summary>
		/// Picked in Start; both widgets start hidden, and UpdatePrices turns on only this one.
		/// </summary>
		private ShopPrice shopPrice;
		private int currentLevel;
		/// <summary>
		/// These three totals hold the next-level prices summed over the items shown; a maxed item
		/// adds nothing, so all three at zero means there is nothing left to buy.
		/// </summary>
		private float totalCoinPrice;
		private float totalRubyPrice;
		private float totalSapphirePrice;
		
		[SerializeField] private ShopRatingHandler ratings;
		
		private ShopUpgradeItemGroup itemGroup;
		private ShopUpgradeItem item;
		public IShopPurchase purchaseSource;
		
		public ShopThumbnailLoader loader;
		
		/// <summary>
		/// Counts thumbnail bundle loads still pending; DidLoadThumbBundle rebuilds the rows when
		/// it drops back to zero.
		/// </summary>
		private int assetsToLoad;
		
		public GameObject imageObj;

		void Start() {
			// Rectangle screens use the small price widget and all other ratios the regular one.
			if (SystemSettings.AspectRatio == SystemSettings.ScreenAspectRatio.Rectangle) {
				shopPriceRegular.gameObject.SetActive(false);
				shopPriceSmall.gameObject.SetActive(false);
				shopPrice = shopPriceSmall;
			} else {
				shopPriceRegular.gameObject.SetActive(false);
				shopPriceSmall.gameObject.SetActive(false);
				shopPrice = shopPriceRegular;
			}
		}

		private void DidLoadTutorialEvent(TutorialActionEvent actionEvent) {
			
		}

		void OnEnable() {
				Singleton<EventManager>.Instance.AddListener<TutorialActionEvent>(DidLoadTutorialEvent);
		}

		void OnDisable() {
				if (Singleton<EventManager>.Instance != null) {
						Singleton<EventManager>.Instance.RemoveListener<TutorialActionEvent>(DidLoadTutorialEvent);
				}
		}

		public void ClearSelected() {
			imageObj.SetActive(false);
			this.itemGroup = null;
			this.item = null;
			loader.Unload();
		}
		
		public void SetPanelData(ShopUpgradeItemGroup itemGroup) {
			imageObj.SetActive(true);
				this.itemGroup = itemGroup;
				// Clearing item makes Refresh and DidLoadThumbBundle take the group branch.
				this.item = null;
				currentLevel = PlayerSaveData.Instance.LevelForKey(itemGroup.key);
				titleText.SetKey("ShopItems." + itemGroup.Title());
				ratings.SetRatingCount(itemGroup.children.Count);
				detailsText.gameObject.SetActive(false);
			
				// Totals must be zeroed first because UpdateRatingRow adds to them; with two
				// children at levels 1 and 3 and a maxLevel of 3, only the first adds its level 2
				// price.
				totalCoinPrice = 0;
				totalRubyPrice = 0;
				totalSapphirePrice = 0;
			for (int i = 0; i < itemGroup.children.Count; i++) {
				ShopUpgradeItem item = itemGroup.children[i];
				
					int itemCurrentLevel = PlayerSaveData.Instance.LevelForKey(item.key);
					UpdateRatingRow(item, itemCurrentLevel, i);
			}

				// An empty or null preview key unloads the loader, so the previous selection's
				// image is not left showing.
				if (itemGroup.descriptor.previewKey != null && itemGroup.descriptor.previewKey.Length > 0) {
					loader.Load(itemGroup.descriptor.previewKey);
				} else {
					loader.Unload();
				}
				UpdatePrices();
				UpdateBuyButton();
		}

		public void SetPanelData(ShopUpgradeItem item) {
				imageObj.SetActive(true);
				// Clearing itemGroup makes the single-item branches run in Refresh,
				// DidPressBuyButton and DidLoadThumbBundle.
				itemGroup = null;
				this.item = item;
				currentLevel = PlayerSaveData.Instance.LevelForKey(item.key);
				titleText.SetKey("ShopItems." + item.Title());
				
				totalCoinPrice = 0;
				totalRubyPrice = 0;
				totalSapphirePrice = 0;

				ratings.SetRatingCount(1);
				// Only a single item shows its description text; the group overload hides it.
				detailsText.gameObject.SetActive(true);
				detailsText.SetKey("ShopDescription." + item.details);
				
				UpdateRatingRow(item, currentLevel, 0);

				if (item.previewKey != null && item.previewKey.Length > 0) {
						loader.Load(item.previewKey);
				} else {
						loader.Unload();
				}
				UpdatePrices();
				UpdateBuyButton();
		}

		private void UpdatePrices() {
			shopPrice.gameObject.SetActive(true);
			
			shopPrice.SetData(totalCoinPrice, totalRubyPrice, totalSapphirePrice);
		}

		private void UpdateBuyButton() {
				// Any positive total means at least one shown item can still level up; otherwise
				// the button is disabled and greyed as max level.
				if (totalCoinPrice > 0 || totalRubyPrice > 0 || totalSapphirePrice > 0) {
						buyButton.interactable = true;
						buyButtonText.localizedKey = "Shop.Purchase!";
						buyButtonText.GetComponent<Text>().color = Color.white;
				} else {
						buyButton.interactable = false;
						buyButtonText.localizedKey = "Shop.Max Level!";
						buyButtonText.GetComponent<Text>().color = new Color(0.7f, 0.7f, 0.7f);
				}
		}
		
		/// <summary>
		/// Slot 0 of the row shows progress at the current level and slot 1 at the next level; slot
		/// 1 and the price additions are skipped once the item is at maxLevel.
		/// </summary>
		private void UpdateRatingRow(ShopUpgradeItem item, int currentLevel, int index) {
				float progress = item.ValueLevelProgress(currentLevel);
				ratings.SetValueForIndex(progress, index, 0);

				if (currentLevel < item.maxLevel) {
						float newProgress = item.ValueLevelProgress(currentLevel + 1);
						ratings.SetValueForIndex(newProgress, index, 1);

						totalCoinPrice += item.UpgradePriceForLevel(currentLevel + 1);
						totalRubyPrice += item.UpgradeRubiesForLevel(currentLevel + 1);
						totalSapphirePrice += item.UpgradeSapphiresForLevel(currentLevel + 1);
				}
				if (item.thumb != null) {
						Sprite thumb = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(item.thumb.assetName, typeof(Sprite));
						ratings.SetSpriteForIndex(thumb, index);
						// A null sprite means the bundle is not loaded yet, so the pending count
						// goes up and the bundle is requested.
						if (thumb == null) {
								assetsToLoad++;
								Lanretor.AssetLoader.AssetLoader.Instance.LoadAssetBundle(item.thumb.assetBundleName, DidLoadThumbBundle);
						}
				}
		}

		/// <summary>
		/// Rebuilds the rows only after the last pending load, by which time every requested sprite
		/// should resolve; the single-item branch zeroes the totals first because UpdateRatingRow
		/// adds to them again.
		/// </summary>
		private void DidLoadThumbBundle(string bundlename) {
				assetsToLoad--;
				if (assetsToLoad == 0) {
						if (itemGroup != null) {
								ReloadThumbs(itemGroup);
						} else if (item != null) {
								totalCoinPrice = 0;
								totalRubyPrice = 0;
								totalSapphirePrice = 0;
								UpdateRatingRow(item, PlayerSaveData.Instance.LevelForKey(item.key), 0);
						}
				}
		}
		
		/// <summary>
		/// Recomputes every child row and the totals, so a row's sprite is filled in once its
		/// bundle has loaded.
		/// </summary>
		public void ReloadThumbs(ShopUpgradeItemGroup itemGroup) {
				currentLevel = PlayerSaveData.Instance.LevelForKey(itemGroup.key);
			
				totalCoinPrice = 0;
				totalRubyPrice = 0;
				totalSapphirePrice = 0;
				for (int i = 0; i < itemGroup.children.Count; i++) {
						ShopUpgradeItem item = itemGroup.children[i];
						int itemCurrentLevel = PlayerSaveData.Instance.LevelForKey(item.key);
						UpdateRatingRow(item, itemCurrentLevel, i);
				}
		}

		public void DidPressBuyButton() {
			if (itemGroup != null || item != null) {
					// Each balance must cover its own total; with 50 coins against a total of 80
					// coins, the purchase modal opens instead of buying.
					if (PlayerSaveData.Instance.CurrentCoins >= totalCoinPrice && PlayerSaveData.Instance.CurrentRubies >= totalRubyPrice && PlayerSaveData.Instance.CurrentSapphires >= totalSapphirePrice) {
						
							if (itemGroup != null) {
									BuyMultipleLevels(itemGroup.children);
							} else {
									BuyLevel(item);
							}
					} else {
						
						
						GameObject newObj = Instantiate(purchaseModalPrefab) as GameObject;
						newObj.transform.SetParent(shopPanel.gameObject.transform);
						newObj.transform.localScale = Vector3.one;
						(newObj.transform as RectTransform).offsetMin = Vector2.zero;
						(newObj.transform as RectTransform).offsetMax = Vector2.zero;
						
						ShopPurchaseModal modal = newObj.GetComponent<ShopPurchaseModal>();
						modal.SetFrame(shopframe);
						// The modal offers coins when coins are short and rubies in every other
						// case.
						if (PlayerSaveData.Instance.CurrentCoins < totalCoinPrice) {
							modal.SetPurchaseData(CurrencyType.Coin);
						} else {
							modal.SetPurchaseData(CurrencyType.Ruby);
						}
					}
			}
		}

		/// <summary>
		/// All items are bought inside one purchaseSource transaction.
		/// </summary>
		public void BuyMultipleLevels(List<ShopUpgradeItem> items) {
				purchaseSource.StartTransaction();

				foreach (ShopUpgradeItem item in items) {
						BuyItem(item);
				}

				purchaseSource.EndTransaction();
		}

		public void BuyLevel(ShopUpgradeItem item) {
				purchaseSource.StartTransaction();
				BuyItem(item);
				purchaseSource.EndTransaction();
		}

		/// <summary>
		/// The level is read fresh from save data, and one level is bought only when the item is
		/// below maxLevel and purchaseSource allows that key and level.
		/// </summary>
		private void BuyItem(ShopUpgradeItem item) {
				int currentLevel = PlayerSaveData.Instance.LevelForKey(item.key);
				if (currentLevel < item.maxLevel) {
						if (purchaseSource.CanBuyKey(item.key, currentLevel + 1)) {
								purchaseSource.BuyKey(item.key, currentLevel + 1);
						}
				}
		}

		/// <summary>
		/// Re-runs SetPanelData for the current selection, which recomputes the rows, totals and
		/// button, for example after a purchase.
		/// </summary>
		public void Refresh() {
				if (itemGroup != null) {
						SetPanelData(itemGroup);
				} else if (item != null) {
						SetPanelData(item);
				}
		}
}
