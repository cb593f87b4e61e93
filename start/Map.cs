/*
 * Registers builders for the map scene and for the map, coin HUD, venue, stats, achievements,
 * daily reward and event-drop frames. It also registers the list rows, venue markers and
 * currency-burst pieces those frames and the scene use. Each frame builder creates a root with
 * Build.Prefab, attaches the frame component, fills its members directly or through Build.Set by
 * name, and wires buttons to methods named by string. Small helpers build the repeated pieces:
 * scroll lists, tagged objects and the coin HUD's currency bars. Scene lays out the camera,
 * loader, blur layer, currency spawner, tutorials and the venue map, then gives the frame pusher
 * the coin and map frames.
 */
using System.Collections.Generic;
using Bribedex;
using EnhancedUI.EnhancedScroller;
using Lanretor.UI;
using TalnoRa.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The MapScene (the map frame over the coin HUD, the map with its venues) and the frames opened
/// from it: venue, daily goal, daily reward, achievements, stats and the event-drop info.
/// </summary>
public static class Map
{
	public static void Register()
	{
		SceneManager.Register("MapScene", Scene);
		Prefabs.Register("MapFrame", MapFrame);
		Prefabs.Register("CoinFrame", CoinFrame);
		Prefabs.Register("MapVenue", () => {
			GameObject go = Build.Prefab("MapVenue");
			go.AddComponent<JellyBouncer>();
			MapVenue venue = go.AddComponent<MapVenue>();
			venue.spriter = go.AddComponent<Image>();
			// The label prefab is fetched only when this lambda runs, not during Register, so its
			// registration just below is not needed at this point.
			venue.mapVenuePrefab = Prefabs.Get("MapVenueLabel");
			venue.audioSource = go.AddComponent<AudioSource>();
			// The click is added as a persistent listener naming DidPressVenue on the MapVenue
			// component, the same string-named wiring used for buttons elsewhere.
			go.AddComponent<Button>().onClick.AddPersistentListener(venue, "DidPressVenue");
			return Build.Done(go);
		});
		Prefabs.Register("MapVenueLabel", () => {
			GameObject go = Prefabs.NewAsset("MapVenueLabel", true);
			go.AddComponent<Animator>();
			MapVenueLabel label = go.AddComponent<MapVenueLabel>();
			label.mapLabel = Build.Label(go, "mapLabel", "");
			label.mapLabelBoosted = Build.Label(go, "mapLabelBoosted", "");
			// The boosted label starts inactive, so a new label shows only the plain label until
			// code turns the boosted one on.
			label.mapLabelBoosted.gameObject.SetActive(false);
			label.boostQtyLabel = Build.Label(go, "boostQtyLabel", "");
			label.progressText = Build.Text(go, "progressText");
			label.lockImageActive = Build.Child(go, "lockImageActive").AddComponent<Image>();
			Build.Button(go, label, "DidPressLabel");
			Build.Button(go, label, "OnPressBoost");
			return Build.Done(go);
		});
		Prefabs.Register("VenueFrame", VenueFrame);
		Prefabs.Register("StatsFrame", StatsFrame);
		Prefabs.Register("StatsItem", () => {
			GameObject go = Prefabs.NewAsset("StatsItem", true);
			StatsItem item = go.AddComponent<StatsItem>();
			item.categoryText = Build.Label(go, "categoryText", "");
			item.scoreText = Build.Text(go, "scoreText");
			return Build.Done(go);
		});
		Prefabs.Register("AchievementsFrame", AchievementsFrame);
		Prefabs.Register("AchievementsItem", () => {
			GameObject go = Prefabs.NewAsset("AchievementsItem", true);
			go.AddComponent<AudioSource>();
			AchievementsItem item = go.AddComponent<AchievementsItem>();
			Build.Set(item, "name", Build.Label(go, "name", ""));
			Build.Set(item, "description", Build.Label(go, "description", ""));
			Build.Set(item, "rewardText", Build.Text(go, "rewardText"));
			Build.Set(item, "claimButton", Build.Button(go, item, "DidPressClaim"));
			// The claimed check icon is a label object with an Image added to it, and the item
			// keeps that Image rather than the label.
			Build.Set(item, "checkIcon", Build.Label(go, "checkIcon", "Achievements.Claimed").gameObject.AddComponent<Image>());
			// Each tier sets two members, so the four tiers fill eight: bronzeBurst, bronzeGlow,
			// silverBurst and so on through crystalGlow.
			foreach (string particle in new[] { "bronze", "silver", "gold", "crystal" }) {
				Build.Set(item, particle + "Burst", Build.ParticlePrefab(particle + "Burst"));
				Build.Set(item, particle + "Glow", Build.ParticlePrefab(particle + "Glow"));
			}
			return Build.Done(go);
		});
		Prefabs.Register("DailyRewardFrame", DailyRewardFrame);
		Prefabs.Register("DailyRewardItem", () => {
			GameObject go = Prefabs.NewAsset("DailyRewardItem", true);
			go.AddComponent<DailyRewardItem>().dayText = Build.Text(go, "dayText");
			return Build.Done(go);
		});
		Prefabs.Register("DailyRewardCompleteFrame", DailyRewardCompleteFrame);
		Prefabs.Register("EventDropsInfoFrame", () => {
			GameObject go = Build.Prefab("EventDropsInfoFrame");
			EventDropsInfoFrame frame = Build.Frame<EventDropsInfoFrame>(go, "EVENTDROPSINFOFRAME");
			Build.Label(go, "infoText", "EventDropsInfo.Text");
			Build.Button(go, frame, "DidPressBack");
			return Build.Done(go);
		});
		Prefabs.Register("CurrencyBurst", () => {
			GameObject go = Build.Prefab("CurrencyBurst");
			// The burst gets the CurrencyItem prefab as its particle prefab. Like other lookups
			// inside these lambdas, it is fetched only when this builder runs.
			go.AddComponent<CurrencyBurst>().particlePrefab = Prefabs.Get("CurrencyItem");
			return Build.Done(go);
		});
		Prefabs.Register("CurrencyItem", () => {
			GameObject go = Build.Prefab("CurrencyItem");
			go.AddComponent<Image>();
			// The Animator is added and assigned in one expression, so the item's animator field
			// is its own object's Animator.
			go.AddComponent<CurrencyItem>().animator = go.AddComponent<Animator>();
			return Build.Done(go);
		});
	}

	/// <summary>
	/// Hands the frame manager each of the eight frame prefabs registered above. The item, venue
	/// and currency prefabs instead go to the frames and the scene objects that use them.
	/// </summary>
	public static void SetFramePrefabs(PPFrameManager manager)
	{
		manager.venueFramePrefab = Prefabs.Get("VenueFrame");
		manager.statsFramePrefab = Prefabs.Get("StatsFrame");
		manager.achievementsFramePrefab = Prefabs.Get("AchievementsFrame");
		manager.dailyRewardFramePrefab = Prefabs.Get("DailyRewardFrame");
		manager.dailyRewardCompleteFramePrefab = Prefabs.Get("DailyRewardCompleteFrame");
		manager.eventDropsInfoFramePrefab = Prefabs.Get("EventDropsInfoFrame");
		manager.mapUIFramePrefab = Prefabs.Get("MapFrame");
		manager.mapCoinsFramePrefab = Prefabs.Get("CoinFrame");
	}

	/// <summary>A list view: the scroller over its scroll rect.</summary>
	static EnhancedScroller Scroller(GameObject parent)
	{
		// The ScrollRect is added before the EnhancedScroller on the same object, so callers can
		// fetch it with GetComponent, as AchievementsFrame does.
		GameObject go = Prefabs.NewChild(parent, "scroller", true);
		go.AddComponent<ScrollRect>();
		return go.AddComponent<EnhancedScroller>();
	}

	/// <summary>An object the code finds by its tag.</summary>
	static GameObject Tagged(GameObject parent, string name, string tag)
	{
		GameObject go = Build.Child(parent, name);
		// Used for the coin HUD's currency bars, whose tags name them as targets.
		go.tag = tag;
		return go;
	}

	static GameObject MapFrame()
	{
		GameObject go = Build.Prefab("MapFrame");
		MapFrame frame = Build.Frame<MapFrame>(go, "MAPFRAME");
		frame.achievementsList = Resources.Load<AchievementsList>("AchievementsList");
		frame.dailyTaskList = Resources.Load<DailyTaskList>("DailyTaskList");
		// Resources.Load returns null when the resource is missing. The empty instance created
		// instead keeps these two list fields non-null, unlike the achievements and daily task
		// lists loaded above.
		frame.shopItemList = Resources.Load<ShopItemList>("ShopItemList") ?? ScriptableObject.CreateInstance<ShopItemList>();
		frame.venueItemList = Resources.Load<ShopItemList>("VenueItemList") ?? ScriptableObject.CreateInstance<ShopItemList>();
		frame.upgradesNotif = Build.Child(go, "upgradesNotif");
		frame.upgradesNotif.AddComponent<Animator>();
		frame.upgradesNotifText = Build.Text(frame.upgradesNotif, "upgradesNotifText");
		frame.achvNotif = Build.Child(go, "achvNotif");
		frame.achvNotif.AddComponent<Animator>();
		frame.achvNotifText = Build.Text(frame.achvNotif, "achvNotifText");
		frame.dailyTaskNotif = Build.Child(go, "dailyTaskNotif");
		frame.dailyTaskNotif.AddComponent<Animator>();
		frame.dailyTaskCheck = Build.Label(frame.dailyTaskNotif, "dailyTaskCheck", "MapFrame.GoalDone").gameObject;
		frame.dailyTaskExclam = Build.Label(frame.dailyTaskNotif, "dailyTaskExclam", "MapFrame.GoalOpen").gameObject;
		// Seven buttons on the frame root, each calling the frame method of the same name.
		foreach (string method in new[] { "DidPressUpgrades", "DidPressDailyReward", "DidPressStatistics", "DidPressGuestUI",
			"DidPressSettings", "DidPressAchievements", "DidPressGoogleQuests" }) {
			Build.Button(go, frame, method);
		}
		frame.fbConnectButton = Build.Button(go, frame, "DidPressFacebook").gameObject;
		return Build.Done(go);
	}

	static GameObject CoinFrame()
	{
		GameObject go = Build.Prefab("CoinFrame");
		go.tag = "CoinFrame";
		CoinFrame frame = Build.Frame<CoinFrame>(go, "COINFRAME");
		frame.shouldHide = false;
		frame.eventChestIcon = Build.Button(go, frame, "DidPressEventChest").gameObject;
		frame.eventTimerText = Build.Text(frame.eventChestIcon, "eventTimerText");
		// The remove-ads banner is built by Store.RemoveAdsBanner, which is given this frame's
		// root as its parent.
		frame.removeAdsBanner = Store.RemoveAdsBanner(go);
		// Four bars, each tagged as a target such as CoinTarget. The sapphire bar gets null for
		// its method, so it has no button.
		frame.coinsBar = MoneyBar(go, frame, "coins", "CoinTarget", "DidPressCoins");
		frame.rubyBar = MoneyBar(go, frame, "rubies", "RubyTarget", "DidPressGems");
		frame.sapphireBar = MoneyBar(go, frame, "sapphires", "SapphireTarget", null);
		frame.eventDropsBar = MoneyBar(go, frame, "eventDrops", "EventDropTarget", "DidPressEasterEggsInfo");
		return Build.Done(go);
	}

	/// <summary>
	/// Builds one currency bar. For name coins it makes coinsBar tagged CoinTarget, with a
	/// coinsText amount and a JellyBouncer, and adds a button only when method is not null.
	/// </summary>
	static ShopMoneyBar MoneyBar(GameObject parent, CoinFrame frame, string name, string targetTag, string method)
	{
		GameObject go = Tagged(parent, name + "Bar", targetTag);
		ShopMoneyBar bar = go.AddComponent<ShopMoneyBar>();
		Build.Set(bar, "amountText", Build.Text(go, name + "Text"));
		Build.Set(bar, "bouncer", go.AddComponent<JellyBouncer>());
		if (method != null) {
			Build.Button(go, frame, method);
		}
		return bar;
	}

	static GameObject VenueFrame()
	{
		GameObject go = Build.Prefab("VenueFrame");
		VenueFrame frame = Build.Frame<VenueFrame>(go, "VENUEFRAME");
		// VenueList comes from Data/VenueList, the same path StatsFrame and Scene load.
		Build.Set(frame, "venueList", Resources.Load<VenueList>("Data/VenueList"));
		Build.Set(frame, "nameText", Build.Label(go, "nameText", ""));
		Build.Set(frame, "descriptionText", Build.Label(go, "descriptionText", ""));
		Build.Set(frame, "daysText", Build.Text(go, "daysText"));
		GameObject play = Build.Button(go, frame, "DidPressPlay").gameObject;
		Build.Label(play, "playText", "VenueFrame.Play");
		Build.Set(frame, "playButton", play);
		Build.Set(frame, "upgradesButton", Build.Button(go, frame, "DidPressUpgrades").gameObject);
		GameObject buy = Build.Button(go, frame, "DidPressBuy").gameObject;
		Build.Label(buy, "buyText", "VenueFrame.Buy");
		Build.Set(frame, "buyButton", buy);
		// The price display is built inside the buy button by Shop.Price, so the button holds the
		// coin, ruby and sapphire price containers.
		Build.Set(frame, "price", Shop.Price(buy, "price"));
		Build.Set(frame, "lockedPanel", Build.Label(go, "lockedPanel", "VenueFrame.Locked").gameObject);
		// ShopPurchaseModal is registered in Shop, not in this file. This lookup runs only when
		// the venue frame itself is built.
		Build.Set(frame, "purchaseModalPrefab", Prefabs.Get("ShopPurchaseModal"));
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}

	static GameObject StatsFrame()
	{
		GameObject go = Build.Prefab("StatsFrame");
		StatsFrame frame = Build.Frame<StatsFrame>(go, "STATSFRAME");
		GameObject panelGo = Build.Child(go, "StatsPanel");
		StatsPanel panel = panelGo.AddComponent<StatsPanel>();
		frame.statsPanel = panel;
		Build.Set(panel, "venueDropdown", Build.Child(panelGo, "venueDropdown").AddComponent<Dropdown>());
		Build.Set(panel, "venueList", Resources.Load<VenueList>("Data/VenueList"));
		Build.Set(panel, "statsList", Resources.Load<StatsList>("StatsList"));
		Build.Set(panel, "statsItemPrefab", Prefabs.Get("StatsItem"));
		var bars = new List<StatsBar>();
		// Builds seven daily bars, dailyBar0 to dailyBar6. Each has amount and day texts named
		// with the same index and a fixed height of 100.
		for (int i = 0; i < 7; i++) {
			GameObject barGo = Prefabs.NewChild(panelGo, "dailyBar" + i, true);
			StatsBar bar = barGo.AddComponent<StatsBar>();
			bar.amount = Build.Text(barGo, "dailyAmount" + i);
			bar.label = Build.Text(barGo, "dailyDay" + i);
			bar.height = 100f;
			bars.Add(bar);
		}
		// The list is turned into an array once all seven bars exist, and the panel receives that
		// array.
		Build.Set(panel, "dailyBars", bars.ToArray());
		panel.scroller = Scroller(panelGo);
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}

	static GameObject AchievementsFrame()
	{
		GameObject go = Build.Prefab("AchievementsFrame");
		AchievementsFrame frame = Build.Frame<AchievementsFrame>(go, "ACHIEVEMENTSFRAME");
		GameObject panelGo = Build.Child(go, "AchievementsPanel");
		AchievementsPanel panel = panelGo.AddComponent<AchievementsPanel>();
		Build.Set(frame, "achievementsPanel", panel);
		Build.Set(panel, "achievementsItemPrefab", Prefabs.Get("AchievementsItem"));
		Build.Set(panel, "achievementsList", Resources.Load<AchievementsList>("AchievementsList"));
		panel.scroller = Scroller(panelGo);
		// Scroller added a ScrollRect to the scroller's own object, so GetComponent finds that
		// one. This line therefore has to follow the Scroller call.
		Build.Set(panel, "scrollRect", panel.scroller.GetComponent<ScrollRect>());
		// The Google Play button calls the frame's ShowGameCenter, but the panel stores it.
		Build.Set(panel, "googlePlayButton", Build.Button(go, frame, "ShowGameCenter"));
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}

	static GameObject DailyRewardFrame()
	{
		GameObject go = Build.Prefab("DailyRewardFrame");
		DailyRewardFrame frame = Build.Frame<DailyRewardFrame>(go, "DAILYREWARDFRAME");
		Build.Set(frame, "rewardItemPrefab", Prefabs.Get("DailyRewardItem"));
		Build.Set(frame, "dailyTaskList", Resources.Load<DailyTaskList>("DailyTaskList"));
		Build.Set(frame, "dailyRewardList", Resources.Load<DailyRewardList>("DailyRewardList"));
		Build.Set(frame, "taskDescription", Build.Text(go, "taskDescription"));
		Build.Set(frame, "timeRemainingText", Build.Text(go, "timeRemainingText"));
		Build.Set(frame, "prizeText", Build.Text(go, "prizeText"));
		// The completed stamp is a label object with an Image added, and the frame keeps the
		// Image.
		Build.Set(frame, "completedStamp", Build.Label(go, "completedStamp", "DailyReward.Completed").gameObject.AddComponent<Image>());
		frame.scroller = Scroller(go);
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}

	static GameObject DailyRewardCompleteFrame()
	{
		GameObject go = Build.Prefab("DailyRewardCompleteFrame");
		DailyRewardCompleteFrame frame = Build.Frame<DailyRewardCompleteFrame>(go, "DAILYREWARDCOMPLETEFRAME");
		Build.Set(frame, "rewardText", Build.Text(go, "rewardText"));
		Build.Set(frame, "dailyTaskList", Resources.Load<DailyTaskList>("DailyTaskList"));
		Build.Set(frame, "dailyRewardList", Resources.Load<DailyRewardList>("DailyRewardList"));
		Build.Set(frame, "taskDescription", Build.Text(go, "taskDescription"));
		Build.Set(frame, "timeRemainingText", Build.Text(go, "timeRemainingText"));
		GameObject watch = Build.Button(go, frame, "DidPressWatchAd").gameObject;
		Build.Label(watch, "watchVideoText", "DailyReward.WatchAd");
		Build.Set(frame, "watchVideoButton", watch);
		GameObject collect = Build.Button(go, frame, "ReceiveReward").gameObject;
		Build.Label(collect, "getRewardsText", "DailyReward.Collect");
		Build.Set(frame, "getRewardsButton", collect);
		// The no-ads modal is a label object, and its close button is built inside it.
		GameObject noAds = Build.Label(go, "noAdsAvailableModal", "DailyReward.NoAds").gameObject;
		Build.Set(frame, "noAdsAvailableModal", noAds);
		Build.Button(noAds, frame, "DidPressModalClose");
		Build.Button(go, frame, "DidPressBack");
		return Build.Done(go);
	}

	public static void Scene()
	{
		Build.Camera();

		FrameLoader loader = Build.Object("FrameLoader").AddComponent<FrameLoader>();
		// Loads the entry named map, as the main menu scene loads mainmenu.
		Build.Set(loader, "assetsToLoad", new List<string> { "map" });

		GameObject blur = Build.Object("BlurBackground");
		blur.tag = "BlurBackground";
		blur.AddComponent<Image>();
		blur.AddComponent<BlurShaderPanel>();
		Build.Done(blur);

		GameObject coinLayer = Build.Object("CoinLayer");
		coinLayer.tag = "CoinLayer";
		// The spawner gets the CurrencyBurst prefab and a key-to-asset table. The keys coin, ruby
		// and sapphire map to universal_ assets, and the other keys map to assets of the same
		// name.
		PPCurrencySpawner spawner = coinLayer.AddComponent<PPCurrencySpawner>();
		Build.Set(spawner, "burstPrefab", Prefabs.Get("CurrencyBurst"));
		spawner.onLoadPairs = new[] {
			new SpritePairKeys { key = "coin", assetName = "universal_coin" },
			new SpritePairKeys { key = "ruby", assetName = "universal_ruby" },
			new SpritePairKeys { key = "sapphire", assetName = "universal_sapphire" },
			new SpritePairKeys { key = "christmas_gift1", assetName = "christmas_gift1" },
			new SpritePairKeys { key = "frame", assetName = "guest_frame" },
			new SpritePairKeys { key = "halloween_pumpkin1", assetName = "halloween_pumpkin1" },
		};

		// Tutorial objects are placed before the map is built.
		Tutorials.Place();
		Build.Object("TutorialLoader").AddComponent<TutorialLoader>();

		GameObject map = Build.Object("Map");
		MapManager manager = map.AddComponent<MapManager>();
		manager.mapVenuePrefab = Prefabs.Get("MapVenue");
		manager.mapAssets = Resources.Load<MapAssetList>("MapAssetList");
		manager.venueList = Resources.Load<VenueList>("Data/VenueList");
		manager.mapScroller = map.AddComponent<ScrollRect>();
		// Sizes both arrays from the loaded venue list, giving one location object and one scroll
		// position per venue.
		int venues = manager.venueList.GetVenueList().Length;
		manager.venueLocations = new Transform[venues];
		manager.mapScrollPositions = new float[venues];
		for (int i = 0; i < venues; i++) {
			manager.venueLocations[i] = Build.Child(map, "VenueLocation" + i).transform;
			// Positions are spread evenly from 0 to 1, so five venues get 0, 0.25, 0.5, 0.75 and
			// 1. A single venue gets 0, which also avoids dividing by zero.
			manager.mapScrollPositions[i] = venues > 1 ? (float)i / (venues - 1) : 0f;
		}
		Build.Done(map);

		FramePusher pusher = Build.Object("FramePusher").AddComponent<FramePusher>();
		// CoinFrame is listed before MapFrame in the pusher's array.
		Build.Set(pusher, "frames", new[] { Prefabs.Get("CoinFrame"), Prefabs.Get("MapFrame") });
	}
}
