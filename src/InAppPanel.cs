/*
 * Builds the grid of coin or gem store items and serves as their purchase source. SetType stores
 * the type, sizes the cells into three columns and calls LoadItems. LoadItems instantiates one
 * prefab per template entry, swaps in store prices where PurchaseReceiver has them, and stops the
 * spinner that Awake started. A purchase disables the frame until a PurchaseModalCloseEvent
 * re-enables it. ClearItems destroys every spawned item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Bribedex;
using TalnoRa;
using TalnoRa.Constants;
using Lanretor.Monetization;

using SmartLocalization.Editor;
using UnityEngine.Purchasing;
using GoogleMobileAds.Api;

public class InAppPanel : IndicatorLoad, IInAppItemSource{

	[SerializeField] private InAppFrame inAppFrame;
	[SerializeField] private Transform targetParent;
	[SerializeField] private GameObject inAppItemPrefab;
	[SerializeField] private GridLayoutGroup layoutGroup;
	[SerializeField] private LocalizedText title;
	[SerializeField] private InAppList inAppTemplates;
	/// <summary>
	/// Tracks the spawned items so ClearItems can destroy them. The list is created in Awake, so it
	/// exists before any load.
	/// </summary>
	private List<InAppItem> inAppItems;
	[SerializeField] private GameObject purchaseCompleteModal;
	[SerializeField] private Button backButton;
	[SerializeField] private Text purchaseCompleteTitle;
	[SerializeField] private Text purchaseCompleteBody;
	[SerializeField] private Button purchaseCompleteButton;

	private string type;

	void Awake() {
		inAppItems = new List<InAppItem>();
		StartIndicator();
		purchaseCompleteModal.SetActive(false);
	}

	public void UpdateText(string type) {
		if (type == "coins") {
			title.localizedKey = "InAppFrame.Get more coins!";
		} else if (type == "gems") {
			title.localizedKey = "InAppFrame.Get more gems!";
		}
	}
	public void SetType(string type) {
		this.type = type;
		Vector2 newSize = layoutGroup.cellSize;
		// Three columns: each cell is a third of the grid width minus two thirds of the horizontal
		// spacing. For example, width 900 with spacing 30 gives 300 - 20 = 280.
		newSize.x = ((RectTransform)layoutGroup.transform).rect.width / 3f - (layoutGroup.spacing.x * 2 / 3);
		layoutGroup.cellSize = newSize;
		LoadItems ();
	}

	public void LoadItems() {
		// Any type other than "coins" or "gems" leaves this array empty, so no items appear, but
		// the indicator is still stopped.
		InAppData[] inAppList = new InAppData[0];
		if (type == "coins") {
			title.localizedKey = "InAppFrame.Get more coins!";
			inAppList = inAppTemplates.GetInAppCoins();
		} else if (type == "gems") {
			title.localizedKey = "InAppFrame.Get more gems!";
			inAppList = inAppTemplates.GetInAppGems();
		}

		foreach (var item in inAppList) {
			GameObject itemObject = Instantiate(inAppItemPrefab);
			itemObject.name = item.name;
			// SetParent keeps the world transform by default, which can change the local scale, so
			// scale is reset to one afterwards.
			itemObject.transform.SetParent(targetParent);
			itemObject.transform.localScale = Vector3.one;
			InAppItem itemComponent = itemObject.GetComponent<InAppItem>();
			// Assigned before SetInAppData so the item's buy button always has a source to call.
			itemComponent.inAppSource = this;
			itemComponent.SetInAppData(item);

			if(item.onSale) {
				string product_id = Balance.AddProductIdPrefix(item.saleProductID);
				string regularProduct_id = Balance.AddProductIdPrefix(item.productID);
				// Sale labels are replaced only when both the sale and regular store prices are
				// non-empty, so the two labels never mix store values with fallbacks.
				if(Singleton<PurchaseReceiver>.Instance.GetUpdatedPrice(product_id) != "" && Singleton<PurchaseReceiver>.Instance.GetUpdatedPrice(regularProduct_id) != "") {
					itemComponent.UpdateSalePrice(Singleton<PurchaseReceiver>.Instance.GetUpdatedPrice(product_id), Singleton<PurchaseReceiver>.Instance.GetUpdatedPrice(regularProduct_id));
				}
			}else{
				string productId = Balance.AddProductIdPrefix(item.productID);
				Product[] products = PurchaseManager.Instance.Products;
				int i=0;
				// Only Regular items take the store price. The other item types hide their price
				// container in InAppItem.SetType.
				if(Bribedex.Singleton<PurchaseReceiver>.Instance.GetUpdatedPrice(productId) != "" && item.itemType == InAppItemType.Regular) {
					itemComponent.UpdatePrice(Bribedex.Singleton<PurchaseReceiver>.Instance.GetUpdatedPrice(productId));
				}
			}
			inAppItems.Add(itemComponent);
		}

		StopIndicator();
	}

	public void ClearItems() {
		foreach (var item in inAppItems) {
			Destroy(item.gameObject);
		}
		inAppItems.Clear();
	}

	/// <summary>
	/// Disables the frame and shows the tagged loading indicator before the purchase starts. The
	/// frame becomes interactable again only through DidClosePurchaseModal.
	/// </summary>
	public void BuyItem(string product_id) {
		inAppFrame.Interactable = false;
		LoadingIndicator indicator = GameObject.FindGameObjectWithTag("LoadingIndicator").GetComponent<LoadingIndicator>();
		indicator.ShowLoading ();
		PurchaseManager.Instance.Purchase(product_id);
	}

	/// <summary>
	/// Uses the same UI lockout as the other overload, but routes the purchase through
	/// PurchaseReceiver.DummyPurchase instead of PurchaseManager.
	/// </summary>
	public void BuyItem(string product_id, InAppType type, int quantity) {
		inAppFrame.Interactable = false;
		LoadingIndicator indicator = GameObject.FindGameObjectWithTag("LoadingIndicator").GetComponent<LoadingIndicator>();
		indicator.ShowLoading();
		Singleton<PurchaseReceiver>.Instance.DummyPurchase(product_id);
	}

	/// <summary>
	/// The listener is added on enable and removed on disable, so closing the modal re-enables the
	/// frame only while this panel is active.
	/// </summary>
	void OnEnable() {
		Singleton<EventManager>.Instance.AddListener<PurchaseModalCloseEvent>(DidClosePurchaseModal);
	}

	void OnDisable() {
		Singleton<EventManager>.Instance.RemoveListener<PurchaseModalCloseEvent>(DidClosePurchaseModal);
	}

	public void DidClosePurchaseModal(PurchaseModalCloseEvent closeEvent) {
		inAppFrame.Interactable = true;
	}
}
