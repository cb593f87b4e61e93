/*
 * Drives the store screens through Harness scripts of press, wait and screen commands, then checks
 * the printed screens and the save file left in the data directory. Cancelled or unreachable
 * purchases must grant nothing. The loot chest's countdown is tested by rewriting its saved start
 * time between launches. The offers are tested with a saved login session and a quota of one
 * video. The paid test launches the driver inside the test with console output captured, so a pay
 * call can act between scripts, and restores the console in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lanretor.Monetization;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The store, the loot chest, remove-ads and the offers. The program's store never pays; paid
/// purchases run in this process, where the test's own call pays the next one.
/// </summary>
public class StoreTests
{
	/// <summary>
	/// Each fragment opens one store screen, presses its buy button and waits, so the result frame
	/// is up for whatever command follows.
	/// </summary>
	const string Gems = "press CoinFrame DidPressGems; wait 2; press InAppItem DidPressBuyButton; wait 1; ";
	const string Loot = "press CoinFrame DidPressEventChest; wait 2; press EventLootFrame BuyLoot; wait 1; ";
	const string RemoveAds = "press GameObject SetActive True; wait 2; press RemoveAdsFrame BuyRemoveAds; wait 2; ";
	const string Offers = "press CoinFrame DidPressCoins; wait 2; press InAppItem DidPressBuyButton; wait 2; ";
	/// <summary>
	/// NextOffer confirms the reward modal, leaves the offers screen and presses an item's buy
	/// button again, the step Offers itself uses to reach the offers, so the next offer can be
	/// tapped.
	/// </summary>
	const string NextOffer = "press EarningModal Confirm; wait 2; press OffersFrame DidPressBack; wait 2; press InAppItem DidPressBuyButton; wait 2; ";
	/// <summary>
	/// Done dismisses the purchase result frame; scripts append it after each purchase so the next
	/// one starts from the store screen.
	/// </summary>
	const string Done = "press PurchaseFrame PurchaseComplete; wait 2; ";

	[Fact]
	public void AGemPackIsCancelledByTheStoreOrUnreachableOfflineAndGrantsNothing()
	{
		string dir = Harness.GrantedDataDir();
		// The three screen commands give screens[0] the gem shop, screens[1] the result of the buy
		// and screens[2] the state after Done.
		string output = Harness.Play(dir, Harness.ToMap + "press CoinFrame DidPressGems; wait 2; screen; press InAppItem DidPressBuyButton; wait 1; screen; " + Done + "screen");
		string[] screens = Harness.Screens(output);
		Assert.Contains("frame INAPPFRAME INAPPFRAMEGEMS Shown", screens[0]);
		Assert.Contains("text itemName: Handful of gems\ntext coinsCount: 20\ntext itemPrice: $0.99", screens[0]);
		Assert.Contains("Store: purchase com.lanretor.talnora.handfulofgems cancelled by the player", output);
		Assert.Contains("frame PURCHASEFRAME Shown", screens[1]);
		Assert.Contains("text body: The purchase was cancelled.", screens[1]);
		// After Done the map scene is back with the gem store frame listed first, so dismissing
		// the result leaves the store open.
		Assert.StartsWith(" MapScene\nframe INAPPFRAME", screens[2]);
		// Both currencies are read from the file on disk, so a grant made only in memory would not
		// count; the sum must be 0.
		Assert.Equal(0, Harness.LoadSave(dir).CurrentRubies + Harness.LoadSave(dir).CurrentSapphires);
		Assert.DoesNotContain("Exception", output);

		// A second launch on the same directory with offline set to "1": the store cannot be
		// reached and the saved rubies stay 0.
		output = Harness.Play(dir, Harness.ToMap + Gems + "screen", offline: "1");
		Assert.Contains("text body: The store cannot be reached. Please check your internet connection.", output);
		Assert.Equal(0, Harness.LoadSave(dir).CurrentRubies);
	}

	[Fact]
	public void TheLootChestIsCancelledUnpaidAndShowsForThreeDaysFromFirstSight()
	{
		string dir = Harness.GrantedDataDir();
		// screens[0] is the map before the chest, screens[1] the cancelled loot purchase and
		// screens[2] the map after Done.
		string output = Harness.Play(dir, Harness.ToMap + "screen; " + Loot + "screen; " + Done + "screen");
		Assert.DoesNotContain("Exception", output);
		string[] screens = Harness.Screens(output);
		// Three days from first sight, shown in hours, minutes and seconds.
		Assert.Matches("text eventTimerText: 71:[0-5][0-9]:[0-5][0-9]", screens[0]);
		Assert.Contains("frame PURCHASEFRAME Shown\nframe EVENTLOOTFRAME Shown", screens[1]);
		Assert.Contains("text body: The purchase was cancelled.", screens[1]);
		Assert.StartsWith(" MapScene\nframe MAPFRAME Shown\nframe COINFRAME Shown", screens[2]);
		Assert.Contains("text eventTimerText", screens[2]);
		// A cancelled chest leaves the loot unbought and the coins at 0 in the saved file.
		Assert.Equal(0, Harness.LoadSave(dir).LevelForKey("CHRISTMAS_LOOT_PURCHASED"));
		Assert.Equal(0f, Harness.LoadSave(dir).CurrentCoins);

		// Moving the start back two days leaves one day of the 72-hour window, so the timer reads
		// 23:59 plus seconds, since a moment passes before the screen prints.
		Harness.EditSave(dir, save => save.SetStringValueForKey("CHRISTMAS_LOOT_START", DateTime.Now.AddDays(-2).ToString()));
		Assert.Contains("text eventTimerText: 23:59:", Harness.Play(dir, Harness.ToMap + "screen"));
		// Three days and a minute back puts the start past the window: the timer is gone and the
		// press command finds no chest button.
		Harness.EditSave(dir, save => save.SetStringValueForKey("CHRISTMAS_LOOT_START", DateTime.Now.AddDays(-3).AddMinutes(-1).ToString()));
		output = Harness.Play(dir, Harness.ToMap + "screen; press CoinFrame DidPressEventChest");
		Assert.DoesNotContain("eventTimerText", output);
		Assert.Contains("No button for CoinFrame.DidPressEventChest", output);
	}

	[Fact]
	public void RemovingAdsThroughThePurchaserIsCancelledUnpaid()
	{
		string dir = Harness.GrantedDataDir();
		// screens[0] is the remove-ads frame, screens[1] the cancelled result over it, and
		// screens[2] follows the back command, which leaves the map frame first.
		string output = Harness.Play(dir, Harness.ToMap + "press GameObject SetActive True; wait 2; screen; press RemoveAdsFrame BuyRemoveAds; wait 2; screen; back; wait 2; screen");
		Assert.DoesNotContain("Exception", output);
		string[] screens = Harness.Screens(output);
		Assert.Contains("frame REMOVEADSFRAME Shown", screens[0]);
		Assert.Contains("text removeAdsText: Remove all ads from the game.", screens[0]);
		Assert.Contains("frame PURCHASEFRAME Shown\nframe REMOVEADSFRAME Shown", screens[1]);
		Assert.Contains("text body: The purchase was cancelled.", screens[1]);
		Assert.StartsWith(" MapScene\nframe MAPFRAME Shown", screens[2]);
		// The cancelled purchase leaves ADS_DISABLED at 0 on disk.
		Assert.Equal(0, Harness.LoadSave(dir).LevelForKey("ADS_DISABLED"));
	}

	[Fact]
	public void OffersPayGemsForVideosWhileTheQuotaLastsAndCoinsForALikeOrFollowOnReturn()
	{
		string dir = Harness.GrantedDataDir();
		Directory.CreateDirectory(Path.Combine(dir, "facebook"));
		// The session has a far expiry and the user_friends permission and is written before
		// launch; the last offer, the friend invite, is expected to succeed with it.
		File.WriteAllText(Path.Combine(dir, "facebook", "session.json"),
			"{\"TokenString\":\"t\",\"UserId\":\"player\",\"ExpirationTime\":\"2099-01-01T00:00:00Z\",\"Permissions\":[\"user_friends\"]}");
		// A first play creates the save so that EditSave has a file to change.
		Harness.Play(dir, Harness.ToMap);
		// A quota of 1 allows one video reward; after it the video offer must be gone from
		// screens[2] and the saved quota must be 0.
		Harness.EditSave(dir, save => save.SetKeyValue("INCENTIVE_REMAINING", 1));

		// The screens are: 0 the offer list, 1 the video reward, 2 the list after it, 3 the like
		// reward, 4 the follow reward and 5 the invite result.
		string output = Harness.Play(dir, Harness.ToMap + Offers + "screen; press OffersItem DidPressBuyButton; wait 2; screen; " + NextOffer + "screen; "
			+ "press OffersItem DidPressBuyButton; wait 2; screen; " + NextOffer + "press OffersItem DidPressBuyButton; wait 2; screen; "
			+ NextOffer + "press OffersItem DidPressBuyButton; wait 2; screen");
		string[] screens = Harness.Screens(output);
		Assert.Contains("text itemName: Watch a video\ntext coinsCount: 10\ntext itemName: Like our page", screens[0]);
		Assert.Contains("Vungle: play ad", output);
		Assert.Contains("text modalDescription: You got:\ntext modalButtonText: OK!\ntext rubyPriceText: 5\ntext sapphirePriceText: 5", screens[1]);
		Assert.DoesNotContain("Watch a video", screens[2]);
		Assert.Contains("OpenURL: https://www.facebook.com/examplestudio/", output);
		Assert.Contains("text modalDescription: Thanks for liking our page!", screens[3]);
		Assert.Contains("text coinPriceText: 500", screens[3]);
		Assert.Contains("text modalDescription: Thanks for following us!", screens[4]);
		Assert.Contains("Facebook: AppRequest \"Invite Friends for FB\"", output);
		Assert.Contains("text modalTitle: Friend Invite Sent!", screens[5]);
		Assert.DoesNotContain("Exception", output);
		PlayerSaveData saved = Harness.LoadSave(dir);
		Assert.Equal(0, saved.LevelForKey("INCENTIVE_REMAINING"));
		Assert.Equal(5, saved.CurrentRubies);
		Assert.Equal(5, saved.CurrentSapphires);
		// The like pays 500 coins as screens[3] shows, so the follow pays the other 500 of this
		// total.
		Assert.Equal(1000f, saved.CurrentCoins);
		Assert.Equal(1, saved.LevelForKey("FB_LIKED"));
		Assert.Equal(1, saved.LevelForKey("TW_FOLLOW"));
	}

	[Fact]
	public void ProductIdsCarryTheStorePrefixAndOnlyPrefixedIdsFindTheirPack()
	{
		// The product list is read straight from Store, without going through the screens, after a
		// fresh engine reset.
		Harness.ResetEngine();
		InAppList list = Store.InApps();
		var definitions = list.GetProductDefinitionList();
		Assert.All(definitions, d => Assert.StartsWith("com.lanretor.talnora.", d.id));
		// Every store-specific id equals its product id, so each product has the same name in
		// every store.
		Assert.All(definitions, d => Assert.All(d.storeIds, s => Assert.Equal(d.id, s.id)));
		Assert.Contains(definitions, d => d.id == "com.lanretor.talnora.holidayloot");
		Assert.Equal(20, list.GetInAppDataForProductId("com.lanretor.talnora.handfulofgems").quantity);
		// Lookups need the full prefixed id; the bare pack name finds nothing.
		Assert.Null(list.GetInAppDataForProductId("handfulofgems"));
		// The holiday loot is listed as a product but has no pack data, so its lookup returns
		// null.
		Assert.Null(list.GetInAppDataForProductId("com.lanretor.talnora.holidayloot"));
	}

	[Fact]
	public void PaidPurchasesGrantSplitGemsTheLootAndNoAdsAndAreSaved()
	{
		Harness.ResetEngine();
		string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
		var output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output goes to the same writer the driver gets, so log lines and screen dumps
		// land in one text that the assertions below read.
		Console.SetOut(output);
		try {
			// Launching here rather than through Harness.Play lets the PayNextPurchase calls below
			// reach the store of the running game.
			new Driver(output).Launch();
			Harness.Run(Harness.ToMap, output);
			Assert.All(PurchaseManager.Instance.Products, p => Assert.StartsWith("com.lanretor.talnora.", p.definition.id));
			// Only the next purchase is paid: the first gem buy succeeds and the second, in the
			// same script, is cancelled, as screens[0] and screens[1] show.
			StandInStore.PayNextPurchase();
			Harness.Run(Gems + "screen; " + Done + Gems + "screen; " + Done + "press InAppFrame DidPressBack; wait 2", output);
			StandInStore.PayNextPurchase();
			// The paid loot is bought, then the guest screen is opened so its guests can be
			// checked.
			Harness.Run(Loot + "screen; " + Done + "screen; press MapFrame DidPressGuestUI; wait 2", output);
			// The loot's holiday guests join the guest list.
			string[] listed = UnityEngine.Object.FindObjectsOfType<GuestItem>().Where(item => item.shopData != null).Select(item => item.shopData.key).ToArray();
			Assert.Subset(listed.ToHashSet(), new HashSet<string> { "G_GINGER", "G_SKNOW", "G_XMASELF", "G_SANTA" });
			StandInStore.PayNextPurchase();
			Harness.Run("press GuestFrame DidPressBack; wait 2; " + RemoveAds + "screen; " + Done + "quit", output);
			// The loop is shut down before the output is split into screens and the save is
			// loaded.
			PlayerLoop.Shutdown();
		} finally {
			Console.SetOut(console);
		}

		string[] screens = Harness.Screens(output.ToString());
		Assert.Contains("text body: You received 10 rubies and 10 sapphires!", screens[0]);
		Assert.Contains("text body: The purchase was cancelled.", screens[1]);
		Assert.Contains("text body: Your holiday loot has arrived!", screens[2]);
		Assert.DoesNotContain("eventTimerText", screens[3]);
		// One validation line for each paid purchase (gems, loot and remove-ads); Split yields one
		// more piece than there are matches, hence the minus one.
		Assert.Equal(3, output.ToString().Split("PlayFab: ValidateGooglePlayPurchase").Length - 1);
		Assert.Contains("text body: You will no longer see ads.", screens[4]);
		Assert.DoesNotContain("Exception", output.ToString());
		PlayerSaveData saved = Harness.LoadSave(dir);
		// The gem pack's quantity of 20 splits into 10 rubies and 10 sapphires; the 425 of each
		// comes from the other paid purchases.
		Assert.Equal(10 + 425, saved.CurrentRubies);
		Assert.Equal(10 + 425, saved.CurrentSapphires);
		Assert.Equal(106250f, saved.CurrentCoins);
		Assert.Equal(1, saved.LevelForKey("CHRISTMAS_LOOT_PURCHASED"));
		Assert.Equal(1, saved.GetGuestLevel("G_SANTA"));
		Assert.Equal(1, saved.LevelForKey("ADS_DISABLED"));
		// FIRST_PURCHASE is 1 after three paid purchases, a flag rather than a count.
		Assert.Equal(1, saved.LevelForKey("FIRST_PURCHASE"));
	}
}
