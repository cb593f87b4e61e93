/*
 * Checks the guest shop and the gacha by running the program as a separate process with scripted
 * input, then reading back the printed screens and the saved file. It also checks guest prices and
 * affordability directly in this process. The end-to-end tests build an offline save with a day
 * played and coins, navigate from the map to the guest screen or on to the gacha, and pass offline
 * "1" to each run.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The guest shop and the gacha, through the program; the price and purchase rules.</summary>
public class GuestTests
{
	const string ToGuests = Harness.ToMap + "press MapFrame DidPressGuestUI; wait 2; ";
	const string ToGacha = ToGuests + "press GuestFrame DidPressGachaMail; wait 2; ";
	static readonly GuestList Guests = UnityEngine.Resources.Load<GuestList>("GuestList");

	[Fact]
	public void AGuestIsInvitedThenLevelledWithCoinsAndWhenShortTheModalOpens()
	{
		// 1600 coins cover the 1000 unlock, but the 600 left are short of the 750 next level, so
		// the second buy opens the modal.
		string dir = Harness.SaveWith(Harness.DaysPlayed(1), save => save.EarnCoins(1600));
		string[] screens = Harness.Screens(Harness.Play(dir, ToGuests + "screen; press GuestPanel DidPressBuy; wait 1; screen; "
			+ "press GuestPanel DidPressBuy; wait 1; screen; press GuestPurchaseModal CloseModal; press GuestFrame DidPressBack; wait 2; screen", offline: "1"));
		// Screens list frames top first, so the guest frame sits over the hidden map.
		Assert.Contains("frame GUESTFRAME Shown\nframe MAPFRAME Hidden", screens[0]);
		Assert.Contains("text bannerText: Elowen\ntext priceText: 1,000", screens[0]);
		// No level text before the first purchase, since the guest is not yet invited.
		Assert.DoesNotContain("levelText", screens[0]);
		Assert.Contains("text levelText: Lv. 1", screens[1]);
		Assert.Contains("text coinsText: 600", screens[1]);
		Assert.Contains("text priceText: 750", screens[1]);
		Assert.Contains("text modalTitle: Not enough coins!", screens[2]);
		Assert.Contains("text modalButtonText: Get more coins", screens[2]);
		Assert.Contains("frame MAPFRAME Shown\nframe COINFRAME Shown", screens[3]);
		PlayerSaveData saved = Harness.LoadSave(dir);
		Assert.Equal(1, saved.GetGuestLevel("GUEST_ELOWEN"));
		Assert.Equal(600f, saved.CurrentCoins);
	}

	[Fact]
	public void AGachaRollSpendsCoinsInvitesARandomGuestAndTheResultIsShared()
	{
		// 5000 coins pay for exactly one roll at the 5,000 price, so the save ends at 0.
		string dir = Harness.SaveWith(Harness.DaysPlayed(1), save => save.EarnCoins(5000));
		string output = Harness.Play(dir, ToGacha + "screen; press GatchaPanel DidPressBuy; wait 3; screen; press GatchaPanel TakeScreenshot; wait 1; "
			+ "press GatchaPanel DidPressShare; press GatchaMailFrame DidPressBack; wait 2; screen", offline: "1");
		string[] screens = Harness.Screens(output);
		Assert.Contains("frame GATCHAMAILFRAME Shown\nframe GUESTFRAME Shown", screens[0]);
		Assert.Contains("text priceText: 5,000", screens[0]);
		PlayerSaveData saved = Harness.LoadSave(dir);
		// The rolled guest is random, so the test finds the single key at level 1, takes its
		// display name from the guest list, and expects every other guest to stay at 0.
		string guest = Guests.keys.Single(key => saved.GetGuestLevel(key) == 1);
		string name = Guests.GuestDataForKey(guest).nameKey;
		Assert.True(Guests.keys.All(key => key == guest || saved.GetGuestLevel(key) == 0));
		Assert.Equal(0f, saved.CurrentCoins);
		// Each guest's portrait and skeleton are there to be shown.
		Assert.DoesNotContain("No loaded bundle holds", output);
		Assert.Contains("text detailsName: " + name, screens[1]);
		Assert.Contains("text inviteText: " + name + " accepted your invitation!", screens[1]);
		Assert.Contains("text specialGuestText: New guest invited!", screens[1]);
		Assert.Contains("text topTitle: Level\ntext topValue: 1", screens[1]);
		Assert.Contains("text bottomTitle: Payment bonus", screens[1]);
		Assert.Contains("text shareText: Share", screens[1]);
		// TakeScreenshot writes screenshot.png in the persistent folder, and the printed share
		// line names that path.
		string screenshot = Path.Combine(dir, "persistent", "screenshot.png");
		Assert.Contains("Share: #lanretor #talnora with " + screenshot, output);
		Assert.True(File.Exists(screenshot));
		Assert.Contains("frame GUESTFRAME Shown\nframe MAPFRAME Hidden", screens[2]);
		Assert.Contains("text bannerText: " + name, screens[2]);
	}

	[Fact]
	public void AGachaRollOnAMaxLevelGuestRefundsTwentyFiveGemsAndNoLevel()
	{
		// Every guest at level 100, so the roll lands on a guest already at its highest level
		// whatever it picks.
		string dir = Harness.SaveWith(Harness.DaysPlayed(1), save => {
			save.EarnCoins(5000);
			foreach (string key in Guests.keys) {
				save.SetGuestLevel(key, 100);
			}
		});
		string[] screens = Harness.Screens(Harness.Play(dir, ToGacha + "press GatchaPanel DidPressBuy; wait 3; screen; press GatchaMailFrame DidPressBack; wait 6; screen", offline: "1"));
		PlayerSaveData saved = Harness.LoadSave(dir);
		// The 25-gem refund may come as rubies or sapphires, so the sum is checked and the
		// currency name is taken from whichever is non-zero.
		Assert.Equal(25f, saved.CurrentRubies + saved.CurrentSapphires);
		Assert.Equal(0f, saved.CurrentCoins);
		Assert.All(Guests.keys, key => Assert.Equal(100, saved.GetGuestLevel(key)));
		string gems = saved.CurrentRubies > 0 ? "rubies" : "sapphires";
		Assert.Contains("text topTitle: Level\ntext topValue: Max", screens[0]);
		Assert.Contains("text bottomText: +25 " + gems, screens[0]);
		Assert.Contains("text " + gems + "Text: 25\n", screens[1]);
		Assert.Contains("text levelText: Max", screens[1]);
		Assert.Contains("text priceText: Max", screens[1]);
	}

	[Fact]
	public void APriceFollowsTheGuestsTierAndLevelAndIsPaidOnlyInItsOwnCurrency()
	{
		// Runs in this process, loading the guest list after a fresh reset.
		Harness.ResetEngine();
		GuestList guests = UnityEngine.Resources.Load<GuestList>("GuestList");
		GuestPriceTier coinTier = guests.GuestDataForKey("GUEST_ELOWEN").guestPriceTier;
		GuestPriceTier rubyTier = guests.GuestDataForKey("GUEST_MORWEN").guestPriceTier;
		// Two guests share one tier object, so prices come from the tier and not the guest.
		Assert.Same(coinTier, guests.GuestDataForKey("GUEST_BORIN").guestPriceTier);
		Assert.Equal((CurrencyType.Coin, 1000f), (coinTier.UnlockCost().type, coinTier.UnlockCost().cost));
		Assert.Equal((CurrencyType.Coin, 1250f), (coinTier.CostForLevel(3).type, coinTier.CostForLevel(3).cost));
		Assert.Equal((CurrencyType.Ruby, 10f), (rubyTier.UnlockCost().type, rubyTier.UnlockCost().cost));
		Assert.Equal((CurrencyType.Ruby, 9f), (rubyTier.CostForLevel(4).type, rubyTier.CostForLevel(4).cost));

		var save = new PlayerSaveData();
		save.EarnCoins(1000);
		// CanBuy looks only at the cost's own currency: 1000 coins cover the 1000-coin unlock but
		// not the 1250 level cost, and buy nothing priced in rubies.
		Assert.True(save.CanBuy(coinTier.UnlockCost()));
		Assert.False(save.CanBuy(coinTier.CostForLevel(3)));
		Assert.False(save.CanBuy(rubyTier.UnlockCost()));
		save.EarnRubyGems(10);
		Assert.True(save.CanBuy(rubyTier.UnlockCost()));
		// Coins and rubies on hand still leave a one-sapphire cost refused.
		Assert.False(save.CanBuy(new CurrencyCost(CurrencyType.Sapphire, 1f)));
	}
}
