/*
 * Registers builders for the shop frame, its list rows, the shared purchase modal and the watch-ad
 * frame, and hands the frame manager the two frames it opens. The shop frame nests a panel, and
 * that panel nests an upgrade panel holding rating rows, two price displays, a purchase modal and
 * a thumbnail loader. Members throughout are filled through Build.Set by member name. Price and
 * PurchaseModal are public so other files build the same pieces; the map's venue frame uses Price.
 */
using SmartLocalization.Editor;
using TalnoRa.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop, venue upgrade and venue boost frames.
/// </summary>
public static class Shop
{
	public static void Register()
	{
		Prefabs.Register("ShopFrame", ShopFrame);
		Prefabs.Register("ShopItem", ShopItem);
		// The shop's purchase modal is the generic builder applied to ShopPurchaseModal, with the
		// shop's own title and description keys.
		Prefabs.Register("ShopPurchaseModal", () => PurchaseModal<ShopPurchaseModal>("ShopPurchaseModal", "ShopPurchaseModal.Title", "ShopPurchaseModal.Description"));
		Prefabs.Register("WatchAdFrame", WatchAdFrame);
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
		// Only the shop and watch-ad frames go to the manager. The item and modal prefabs are
		// handed to the panels that use them.
		manager.shopFramePrefab = Prefabs.Get("ShopFrame");
		manager.watchAdPrefab = Prefabs.Get("WatchAdFrame");
	}

	/// <summary>Rating fills, one image per layer.</summary>
	static T Ratings<T>(GameObject parent, string name, int layers) where T : RatingPanel
	{
		GameObject go = Prefabs.NewChild(parent, name, true);
		T panel = go.AddComponent<T>();
		var fills = new Image[layers];
		// For name rating0 with two layers, this makes fills rating0Fill0 and rating0Fill1, in
		// order, and hands that array to the panel's ratings member.
		for (int i = 0; i < layers; i++) {
			fills[i] = Prefabs.NewChild(go, name + "Fill" + i, true).AddComponent<Image>();
		}
		Build.Set(panel, "ratings", fills);
		return panel;
	}

	static GameObject ShopFrame()
	{
		GameObject go = Build.Prefab("ShopFrame");
		ShopFrame frame = Build.Frame<ShopFrame>(go, "SHOPFRAME");
		GameObject panelGo = Prefabs.NewChild(go, "ShopPanel", true);
		ShopPanel panel = panelGo.AddComponent<ShopPanel>();
		Build.Set(frame, "shopPanel", panel);
		Build.Set(panel, "gridLayout", Prefabs.NewChild(panelGo, "Grid", true).AddComponent<GridLayoutGroup>());
		Build.Set(panel, "loadingIndicator", Prefabs.NewChild(panelGo, "loadingIndicator", true).transform);
		Build.Set(panel, "shopItemPrefab", Prefabs.Get("ShopItem"));
		Build.Set(panel, "shopItemList", Resources.Load<ShopItemList>("ShopItemList"));
		Build.Set(panel, "venueItemList", Resources.Load<ShopItemList>("VenueItemList"));
		Build.Set(panel, "audioSource", panelGo.AddComponent<AudioSource>());
		// One button switches category. The label for the other tab (Shop.Venues) sits on that
		// button, while the current tab's label (Shop.Items) sits on the panel.
		Button tab = Build.Button(panelGo, panel, "SwitchCategory");
		Build.Set(panel, "switchTabButton", tab);
		Build.Set(panel, "inactiveTab", Build.Label(tab.gameObject, "inactiveTab", "Shop.Venues"));
		Build.Set(panel, "activeTab", Build.Label(panelGo, "activeTab", "Shop.Items"));
		// The upgrade panel is built with both the frame and the panel, and stores each.
		Build.Set(panel, "upgradePanel", UpgradePanel(panelGo, frame, panel));
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}

	/// <summary>The selected upgrade: its title, rating rows, price and buy button.</summary>
	static ShopUpgradePanel UpgradePanel(GameObject parent, ShopFrame frame, ShopPanel panel)
	{
		GameObject go = Prefabs.NewChild(parent, "ShopUpgradePanel", true);
		ShopUpgradePanel upgrade = go.AddComponent<ShopUpgradePanel>();
		Build.Set(upgrade, "shopframe", frame);
		Build.Set(upgrade, "shopPanel", panel);
		Build.Set(upgrade, "titleText", Build.Label(go, "upgradeTitle", ""));
		Build.Set(upgrade, "detailsText", Build.Label(go, "upgradeDetails", ""));
		Button buy = Build.Button(go, upgrade, "DidPressBuyButton");
		Build.Set(upgrade, "buyButton", buy);
		Build.Set(upgrade, "buyButtonText", Build.Label(buy.gameObject, "buyText", ""));
		Build.Set(upgrade, "purchaseModalPrefab", Prefabs.Get("ShopPurchaseModal"));
		// Two price displays, regular and small, are both built by Price.
		Build.Set(upgrade, "shopPriceRegular", Price(go, "priceRegular"));
		Build.Set(upgrade, "shopPriceSmall", Price(go, "priceSmall"));

		GameObject rows = Prefabs.NewChild(go, "ratings", true);
		ShopRatingHandler ratings = rows.AddComponent<ShopRatingHandler>();
		// Two rating rows, each with two fill layers and one icon. The icons array is sized from
		// panels, so the two arrays always have the same length.
		var panels = new RatingPanel[2];
		var icons = new Image[panels.Length];
		for (int i = 0; i < panels.Length; i++) {
			panels[i] = Ratings<RatingPanel>(rows, "rating" + i, 2);
			// Each icon is a child of its own rating row.
			icons[i] = Prefabs.NewChild(panels[i].gameObject, "icon" + i, true).AddComponent<Image>();
		}
		Build.Set(ratings, "rows", panels);
		Build.Set(ratings, "icons", icons);
		Build.Set(upgrade, "ratings", ratings);

		// The preview object carries both the thumbnail loader and the Image handed to it as
		// preview.
		upgrade.imageObj = Prefabs.NewChild(go, "preview", true);
		upgrade.loader = upgrade.imageObj.AddComponent<ShopThumbnailLoader>();
		Build.Set(upgrade.loader, "preview", upgrade.imageObj.AddComponent<Image>());
		return upgrade;
	}

	/// <summary>A price in coins, rubies and sapphires; a currency not asked for is hidden.</summary>
	public static ShopPrice Price(GameObject parent, string name)
	{
		GameObject go = Prefabs.NewChild(parent, name, true);
		ShopPrice price = go.AddComponent<ShopPrice>();
		// Each currency yields a container and a text inside it; for ruby these are
		// rubyPriceContainer and rubyPriceText.
		foreach (string currency in new[] { "coin", "ruby", "sapphire" }) {
			GameObject container = Prefabs.NewChild(go, currency + "Price", true);
			Build.Set(price, currency + "PriceContainer", container);
			Build.Set(price, currency + "PriceText", Prefabs.NewChild(container, currency + "PriceText", true).AddComponent<Text>());
		}
		return price;
	}

	/// <summary>A row of the shop list.</summary>
	static GameObject ShopItem()
	{
		GameObject go = Prefabs.NewAsset("ShopItem", true);
		go.AddComponent<Image>();
		ShopItem item = go.AddComponent<ShopItem>();
		LocalizedText title = Build.Label(go, "itemTitle", "");
		// The title label is used twice: its Text component and its LocalizedText both go to the
		// item.
		title.gameObject.AddComponent<Outline>();
		Build.Set(item, "titleText", title.GetComponent<Text>());
		Build.Set(item, "localizedTitleText", title);
		Build.Set(item, "newText", Build.Label(go, "newText", "Shop.New").GetComponent<Text>());
		Build.Set(item, "backgroundImage", go.GetComponent<Image>());
		Build.Set(item, "button", Build.Button(go, item, "DidPressExpandButton"));
		Build.Set(item, "transformRect", go.transform);
		// Shop rows use four animated rating layers, against two plain layers per row in the
		// upgrade panel.
		Build.Set(item, "ratings", Ratings<AnimatedRatingPanel>(go, "rating", 4));
		return Build.Done(go);
	}

	/// <summary>"Not enough coins/gems" (the shop's, or the guests' with their own texts): its button leads to the in-app store.</summary>
	public static GameObject PurchaseModal<T>(string name, string title, string description) where T : ShopPurchaseModal
	{
		GameObject go = Prefabs.NewAsset(name, true);
		T modal = go.AddComponent<T>();
		Build.Set(modal, "title", Build.Label(go, "modalTitle", title));
		Build.Set(modal, "description", Build.Label(go, "modalDescription", description));
		// The button text uses the shared ShopPurchaseModal.Button key whatever title and
		// description are passed in.
		Button more = Build.Button(go, modal, "PurchaseMoreCurrency");
		Build.Set(modal, "buttonText", Build.Label(more.gameObject, "modalButtonText", "ShopPurchaseModal.Button"));
		Build.Button(go, modal, "CloseModal");
		return Build.Done(go);
	}

	static GameObject WatchAdFrame()
	{
		GameObject go = Build.Prefab("WatchAdFrame");
		WatchAdFrame frame = Build.Frame<WatchAdFrame>(go, "WATCHADFRAME");
		// The ask modal is a label object that holds the watch button. The result modal is a
		// separate child whose text starts with an empty key.
		frame.askModal = Build.Label(go, "askText", "BoostFrame.Ask").gameObject;
		Build.Label(Build.Button(frame.askModal, frame, "DidPressWatchAd").gameObject, "watchText", "BoostFrame.Watch");
		frame.resultModal = Prefabs.NewChild(go, "result", true);
		frame.resultText = Build.Label(frame.resultModal, "resultText", "");
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}
}
