/*
 * Tests the shop in two ways. Play runs the program as its own process over input lines in a data
 * folder; the test then reads the printed screens and the binary save. Open drives the engine in
 * this process, so the test reads frames, texts and PlayerSaveData.Instance directly. ToShop and
 * Buy are input fragments joined by "; ", which Run and Play split into lines. Save edits between
 * two Play runs go through EditSave, while in-process edits go straight to the live save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The upgrade shop, venue upgrades and the venue boost, through the program.</summary>
public class ShopTests
{
	/// <summary>
	/// Opens the upgrades from the map, then expands the first shop row; the waits give each frame
	/// time to show.
	/// </summary>
	const string ToShop = "press MapFrame DidPressUpgrades; wait 2; press ShopItem DidPressExpandButton; wait 1; ";
	/// <summary>
	/// Each use presses the open panel's buy button once, buying at most one level.
	/// </summary>
	const string Buy = "press ShopUpgradePanel DidPressBuyButton; wait 1; ";

	[Fact]
	public void AnUpgradeIsBoughtWithCoinsThenWithGemsAndTheDayUsesItsLevel()
	{
		// Both Play runs below use this one folder, so the second starts from the save that the
		// first wrote.
		string dir = Harness.GrantedDataDir();
		// On the first day, before the grill: its customers order drinks.
		string output = Harness.Play(dir, Harness.FirstMap + ToShop + Buy + "screen; press ShopPurchaseModal PurchaseMoreCurrency; wait 1; screen", offline: "1");
		string[] screens = Harness.Screens(output);
		Assert.Contains("frame SHOPFRAME Shown", screens[0]);
		Assert.Contains("text upgradeTitle: Red potion quality", screens[0]);
		Assert.Contains("text modalButtonText: Get more coins", screens[0]);
		// The modal's button leads to the coin store.
		Assert.Contains("frame INAPPFRAME INAPPFRAMECOINS", output);
		Assert.DoesNotContain("SHOPFRAME", screens[1]);

		// The save is loaded, changed and written back while no process runs, so the next Play
		// starts with 50 coins and 5 rubies.
		Harness.EditSave(dir, save => {
			save.EarnCoins(50);
			save.EarnRubyGems(5);
		});
		// The first Buy spends the coins and the second the rubies; then the day is played so the
		// bought level shows in a sale.
		output = Harness.Play(dir, Harness.FirstMap + ToShop + Buy + "screen; " + Buy + "screen; press ShopFrame DidPressBack; wait 2; "
			+ Harness.Venue0Day + "wait 10; " + Harness.ServeFirst + "tap Tip(Clone); wait 3; screen", offline: "1");
		screens = Harness.Screens(output);
		Assert.Contains("text rubyPriceText: 5", screens[0]);
		Assert.DoesNotContain("coinPriceText", screens[0]);
		Assert.Contains("text buyText: Max Level!", screens[1]);
		// Level 3 sells a red potion for 20, and its tip is ceil(0.25 x 20) = 5.
		Assert.Contains("text CoinText: 25", screens[2]);
		PlayerSaveData saved = Harness.LoadSave(dir);
		Assert.Equal(3, saved.LevelForKey("RED_DISP_LEVEL"));
		Assert.Equal(0f, saved.CurrentCoins);
		Assert.Equal(0, saved.CurrentRubies);
	}

	[Fact]
	public void AVenuesUpgradesAreBoughtFromItsVenueFrameAndItsNextDayIsLonger()
	{
		// The edit is applied at the main menu before the lines run. 100 coins and 2 sapphires
		// match the two prices exactly, so one Buy leaves both at zero.
		Harness.Open(Harness.ToMap + "tap Map/VenueLocation0/MapVenue(Clone); wait 2; press VenueFrame DidPressUpgrades; wait 2",
			save => { save.EarnCoins(100); save.EarnSapphireGems(2); });
		Assert.Equal("SHOPFRAME", PPFrameManager.Instance.CurrentFrame.Identifier);
		Assert.Equal("Venues", Harness.Text("activeTab"));
		Assert.Equal("Starluck Tavern", Harness.Text("upgradeTitle"));
		// Every itemTitle Text is collected, because several rows share the name and
		// GameObject.Find would return only one of them.
		string[] items = Object.FindObjectsOfType<Text>().Where(t => t.name == "itemTitle").Select(t => t.text).ToArray();
		Assert.Contains("Longer days", items);
		Assert.Contains("Better tips", items);
		Assert.Equal("100", Harness.Text("coinPriceText"));
		Assert.Equal("2", Harness.Text("sapphirePriceText"));
		// The stand-in's 16:9 screen is the regular aspect ratio, so the regular price view shows.
		Assert.NotNull(GameObject.Find("priceRegular"));
		Assert.Null(GameObject.Find("priceSmall"));
		Harness.Run(Buy);
		Assert.Equal("Max Level!", Harness.Text("buyText"));
		Harness.Run("press ShopFrame DidPressBack; wait 2");
		Assert.Equal("VENUEFRAME", PPFrameManager.Instance.CurrentFrame.Identifier);
		Assert.Equal(2, PlayerSaveData.Instance.LevelForKey("DURATION_VENUE0"));
		Assert.Equal(2, PlayerSaveData.Instance.LevelForKey("TIP_VENUE0"));
		Assert.Equal(0f, PlayerSaveData.Instance.CurrentCoins);
		Assert.Equal(0, PlayerSaveData.Instance.CurrentSapphires);

		// The day's venue shows the decorations of the bought levels, and its clock runs 90 s, not 60.
		Harness.Run("press VenueFrame DidPressPlay; wait 12");
		Assert.NotNull(GameObject.Find("VenueManager/venue0_tip_decor"));
		// ClockSpent compares the clock fill before and after 9 s. A 90 s day gives 9/90 = 0.1,
		// checked to two decimal places; a 60 s day would give 0.15.
		Assert.Equal(9f / 90f, Harness.ClockSpent(9), 2);
	}

	[Fact]
	public void AWatchedAdBoostsTheVenueSoItsNextDayEarnsDouble()
	{
		string dir = Harness.GrantedDataDir();
		string output = Harness.Play(dir, Harness.FirstMap + "press MapVenueLabel OnPressBoost; wait 1; screen; press WatchAdFrame DidPressWatchAd; wait 2; screen; "
			+ "press WatchAdFrame DidPressBack; wait 2; " + Harness.Venue0Day + "wait 10; " + Harness.ServeFirst + "tap Tip(Clone); wait 100; screen");
		string[] screens = Harness.Screens(output);
		Assert.Contains("frame WATCHADFRAME Shown", screens[0]);
		Assert.Contains("text resultText: Boost ready! Your next day here earns double.", screens[1]);
		string result = screens[2];
		Assert.Contains("frame EVALFRAME Shown", result);
		Assert.Contains("text EarningsTitle: Earnings x2", result);
		// The evaluation total is 20 + 6 = 26, which matches the saved coins.
		Assert.Contains("text EarningsValue: 20", result);
		Assert.Contains("text TipsValue: 6", result);
		PlayerSaveData saved = Harness.LoadSave(dir);
		Assert.Equal(0, saved.LevelForKey("VENUE0_BOOSTS_LEFT"));
		Assert.Equal(26f, saved.CurrentCoins);
	}

	/// <summary>The program in this process with the shop open over the map of a new save.</summary>
	static void OpenShop()
	{
		Harness.Open("wait 8; scene MapScene; wait 10");
		PPFrameManager.Instance.ShowShop(ShopItemCategory.Items, -1);
		Harness.Run("wait 2");
	}

	static string[] Rows()
	{
		// The keys are sorted so that the assertions do not depend on the order FindObjectsOfType
		// returns.
		return Object.FindObjectsOfType<ShopItem>().Select(row => row.key).OrderBy(key => key).ToArray();
	}

	[Fact]
	public void AnUpgradeStaysLockedAndUnlistedUntilItsRequirementsAreMet()
	{
		OpenShop();
		PlayerSaveData save = PlayerSaveData.Instance;
		save.EarnCoins(1000);
		var shop = (IShopPurchase)Object.FindObjectOfType<ShopPanel>();
		Assert.Equal(new[] { "RED_DISP_LEVEL" }, Rows());
		Assert.False(shop.CanBuyKey("RED_DISP_CAPACITY", 2));

		// CanBuyKey sees the new level at once, but the rows change only after SwitchCategory
		// rebuilds the list.
		save.SetKeyValue("RED_DISP_LEVEL", 3);
		Assert.True(shop.CanBuyKey("RED_DISP_CAPACITY", 2));
		// Each SwitchCategory press toggles between the venues list and the items list, which is
		// why the venues and items assertions alternate.
		Harness.Run("press ShopPanel SwitchCategory; wait 2");
		// A venue's upgrades are listed once the venue is bought.
		Assert.Equal(new[] { "VENUE0" }, Rows());
		save.SetKeyValue("UNLOCK_VENUE1", 1);
		Harness.Run("press ShopPanel SwitchCategory; wait 2");
		Assert.Equal(new[] { "RED_DISP_CAPACITY", "RED_DISP_LEVEL" }, Rows());
		Harness.Run("press ShopPanel SwitchCategory; wait 2");
		Assert.Equal(new[] { "VENUE0", "VENUE1" }, Rows());
	}
}
