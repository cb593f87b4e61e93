using System.Linq;
using Lanretor.AssetLoader;
using Lanretor.Monetization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-app store, loot chest, remove-ads and offers frames, the purchase result frame, and the
/// product list and loading indicator the purchases use.
/// </summary>
public static class Store
{
	public static void Register()
	{
		Prefabs.Register("InAppFrame", InAppFrame);
		Prefabs.Register("InAppItem", InAppItem);
		Prefabs.Register("PurchaseFrame", () => {
			GameObject go = Build.Prefab("PurchaseFrame");
			PurchaseFrame frame = Build.Frame<PurchaseFrame>(go, "PURCHASEFRAME");
			Build.Set(frame, "title", Build.Label(go, "title", ""));
			Build.Set(frame, "body", Build.Label(go, "body", ""));
			Build.Set(frame, "doneButton", Build.Button(go, frame, "PurchaseComplete"));
			return Build.Done(go);
		});
		Prefabs.Register("EventLootFrame", () => BuyFrame<EventLootFrame>("EventLootFrame", "lootText", "BuyLoot"));
		Prefabs.Register("RemoveAdsFrame", () => BuyFrame<RemoveAdsFrame>("RemoveAdsFrame", "removeAdsText", "BuyRemoveAds"));
		Prefabs.Register("OffersFrame", OffersFrame);
		Prefabs.Register("OffersItem", () => {
			GameObject go = Prefabs.NewAsset("OffersItem", true);
			OffersItem item = go.AddComponent<OffersItem>();
			Build.Set(item, "itemName", Build.Label(go, "itemName", ""));
			Build.Set(item, "coinsCount", Build.Text(go, "coinsCount"));
			Build.Button(go, item, "DidPressBuyButton");
			return Build.Done(go);
		});
		Prefabs.Register("OffersModal", () => {
			GameObject go = Prefabs.NewAsset("OffersModal", true);
			EarningModal modal = go.AddComponent<EarningModal>();
			Build.Set(modal, "title", Build.LabelText(go, "modalTitle", ""));
			Build.Set(modal, "description", Build.LabelText(go, "modalDescription", ""));
			modal.confirmButton = Build.Button(go, modal, "Confirm").gameObject;
			Build.Set(modal, "buttonText", Build.LabelText(modal.confirmButton, "modalButtonText", ""));
			modal.closeButton = Build.Button(go, modal, "Close").gameObject;
			modal.shopPrice = Shop.Price(go, "price");
			return Build.Done(go);
		});
	}

	/// <summary>A frame that sells one thing: its title, the buy button with its price, and back.</summary>
	static GameObject BuyFrame<T>(string name, string title, string buy) where T : Lanretor.UI.Frame
	{
		GameObject go = Build.Prefab(name);
		T frame = Build.Frame<T>(go, name.ToUpperInvariant());
		Build.Label(go, title, name + ".Title");
		Build.Set(frame, "buyButtonText", Build.Text(Build.Button(go, frame, buy).gameObject, "buyButtonText"));
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
		manager.inAppFramePrefab = Prefabs.Get("InAppFrame");
		manager.offersFramePrefab = Prefabs.Get("OffersFrame");
		manager.eventLootPrefab = Prefabs.Get("EventLootFrame");
		manager.purchasePrefab = Prefabs.Get("PurchaseFrame");
		Indicator(manager.gameObject);
	}

	/// <summary>The loading indicator the code finds by its tag; its spinner stays hidden until loading shows it.</summary>
	public static void Indicator(GameObject parent)
	{
		GameObject indicator = Build.Child(parent, "LoadingIndicator");
		indicator.tag = "LoadingIndicator";
		GameObject container = Build.Child(indicator, "loadingContainer");
		container.SetActive(false);
		Build.Set(indicator.AddComponent<LoadingIndicator>(), "loadingContainer", container);
	}

	/// <summary>The packs, the loot and the offers the store shows.</summary>
	public static InAppList InApps()
	{
		return Resources.Load<InAppList>("InAppList");
	}

	/// <summary>The product list asset, as made from the in-app list: every pack and the loot.</summary>
	public static ProductDefinitionList ProductDefinitions()
	{
		ProductDefinitionList list = ScriptableObject.CreateInstance<ProductDefinitionList>();
		list.productList = InApps().GetProductDefinitionList().ToArray();
		return list;
	}

	/// <summary>
	/// The coin bar's remove-ads banner: each tap wakes a pusher that shows the remove-ads frame,
	/// then puts it back to sleep.
	/// </summary>
	public static GameObject RemoveAdsBanner(GameObject coinFrame)
	{
		GameObject banner = Build.Child(coinFrame, "removeAdsBanner");
		GameObject pusher = Build.Child(banner, "removeAdsPusher");
		pusher.SetActive(false);
		Build.Set(pusher.AddComponent<FramePusher>(), "frames", new[] { Prefabs.Get("RemoveAdsFrame") });
		Build.Button(banner, pusher, "SetActive", "True").onClick.AddPersistentListener(pusher, "SetActive", "False");
		return banner;
	}

	/// <summary>
	/// A store panel: the grid its tiles go in, the tile, its title, the in-app list it shows, and
	/// the frame's back button.
	/// </summary>
	static void Panel(GameObject go, Lanretor.UI.Frame frame, MonoBehaviour panel, string itemPrefab)
	{
		GameObject items = Prefabs.NewChild(panel.gameObject, "items", true);
		((RectTransform)items.transform).sizeDelta = new Vector2(900f, 600f);
		GridLayoutGroup grid = items.AddComponent<GridLayoutGroup>();
		Build.Set(panel, "inAppFrame", frame);
		Build.Set(panel, "targetParent", grid.transform);
		Build.Set(panel, "layoutGroup", grid);
		Build.Set(panel, "inAppItemPrefab", Prefabs.Get(itemPrefab));
		Build.Set(panel, "title", Build.Label(panel.gameObject, "title", ""));
		Build.Set(panel, "inAppTemplates", InApps());
		Build.Set(panel, "backButton", Build.Button(go, frame, "DidPressBack"));
	}

	static GameObject InAppFrame()
	{
		GameObject go = Build.Prefab("InAppFrame");
		InAppFrame frame = Build.Frame<InAppFrame>(go, "INAPPFRAME");
		GameObject panelGo = Build.Child(go, "InAppPanel");
		InAppPanel panel = panelGo.AddComponent<InAppPanel>();
		frame.inAppPanel = panel;
		Panel(go, frame, panel, "InAppItem");
		return Build.Done(go);
	}

	static GameObject InAppItem()
	{
		GameObject go = Prefabs.NewAsset("InAppItem", true);
		AssetPlacer placer = go.AddComponent<AssetPlacer>();
		InAppItem item = go.AddComponent<InAppItem>();
		item.placer = placer;
		Build.Set(item, "itemName", Build.Label(go, "itemName", ""));
		Build.Set(item, "coinsCount", Build.Text(go, "coinsCount"));
		GameObject buy = Build.Button(go, item, "DidPressBuyButton").gameObject;
		Build.Set(item, "regularBuyButton", buy);
		Build.Set(item, "buyButton", buy.AddComponent<Image>());
		Build.Set(item, "itemPrice", Build.Text(buy, "itemPrice"));
		GameObject sale = Build.Child(go, "saleBuyButton");
		Build.Set(item, "saleBuyButton", sale);
		Build.Set(item, "saleItemPrice", Build.Text(sale, "saleItemPrice"));
		Build.Set(item, "prevItemPrice", Build.Text(sale, "prevItemPrice"));
		return Build.Done(go);
	}

	static GameObject OffersFrame()
	{
		GameObject go = Build.Prefab("OffersFrame");
		OffersFrame frame = Build.Frame<OffersFrame>(go, "OFFERSFRAME");
		GameObject panelGo = Prefabs.NewChild(go, "OffersPanel", true);
		OffersPanel panel = panelGo.AddComponent<OffersPanel>();
		frame.offersPanel = panel;
		Panel(go, frame, panel, "OffersItem");
		Build.Set(panel, "purchaseModalPrefab", Prefabs.Get("OffersModal"));
		return Build.Done(go);
	}
}
