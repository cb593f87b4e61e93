using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Goblin thieves, the evil eye, scrolls and event gifts in a day.</summary>
public class GoblinTests
{
	const string Thief = "GoblinManager/GoblinThief(Clone)";

	static int Coins()
	{
		return int.Parse(Harness.Text("CoinText"));
	}

	/// <summary>A customer waiting at the counter, served what it ordered.</summary>
	static void ServeAWaitingCustomer()
	{
		Customer customer = null;
		Harness.Until(() => (customer = Object.FindObjectsOfType<Customer>().FirstOrDefault(c => c.CanBeAnnoyed() && c.name != "Served")) != null);
		Harness.Serve(customer);
	}

	static void ThiefCame()
	{
		Harness.Until(() => Object.FindObjectOfType<GoblinThief>() != null);
	}

	[Fact]
	public void AGoblinComesForATipLeftLyingAndTakesItFiveSecondsLaterUnlessTheTipOrTheGoblinIsTapped()
	{
		// The thief comes from the second day on.
		Harness.Open(Harness.DayAfter(2));
		Harness.Until(() => Object.FindObjectOfType<GoblinManager>() != null);
		GoblinManager goblins = Object.FindObjectOfType<GoblinManager>();
		goblins.goblinThiefShowTimeMin = goblins.goblinThiefShowTimeMax = 2f;
		// A third day long enough to serve five customers whatever they order.
		GameManager.Instance.GetVenueForIndex(0).dayDurationOverride = new[] { new RangeSpecificInt { startDay = 2, endDay = 2, value = 190 } };

		// Collected before the thief is due, the tip brings none.
		ServeAWaitingCustomer();
		Harness.Until(() => Object.FindObjectOfType<Tip>() != null);
		Harness.Run("wait 0.5; tap Tip(Clone); wait 3");
		Assert.Null(Object.FindObjectOfType<GoblinThief>());
		// Collected with the thief beside it: the thief leaves with nothing.
		ServeAWaitingCustomer();
		ThiefCame();
		Harness.Run("tap Tip(Clone); wait 2");
		Assert.Null(Object.FindObjectOfType<GoblinThief>());
		// Left alone, the tip is taken 5 s after the thief came, and the coins stay as they were.
		ServeAWaitingCustomer();
		ThiefCame();
		int coins = Coins();
		Harness.Run("wait 4.9");
		Assert.NotNull(Object.FindObjectOfType<Tip>());
		Harness.Run("wait 0.3");
		Assert.Null(Object.FindObjectOfType<Tip>());
		Harness.Run("wait 2");
		Assert.Equal(coins, Coins());
		// Tapped away, the goblin drops 20 coins and the tip stays to be collected.
		ServeAWaitingCustomer();
		ThiefCame();
		coins = Coins();
		Harness.Run("tap " + Thief + "; wait 2");
		Assert.Equal(coins + 20, Coins());
		Assert.NotNull(Object.FindObjectOfType<Tip>());
		// Tapped just before its grab, it still only drops the coins.
		Harness.Run("tap Tip(Clone); wait 2");
		ServeAWaitingCustomer();
		ThiefCame();
		coins = Coins();
		Harness.Run("wait 4.8; tap " + Thief + "; wait 2");
		Assert.Equal(coins + 20, Coins());
		Assert.NotNull(Object.FindObjectOfType<Tip>());
	}

	[Fact]
	public void TheEvilEyeDoublesACustomersImpatienceUntilItIsTappedAway()
	{
		// The evil eye comes from the fourth day on.
		Harness.Open(Harness.DayAfter(4) + "wait 5");
		// Now and then an evil eye comes over a customer at the counter.
		Harness.UntilInADay(() => Object.FindObjectOfType<EvilEye>() != null);
		EvilEye eye = Object.FindObjectOfType<EvilEye>();
		Assert.NotNull(eye);
		Customer customer = Object.FindObjectsOfType<Customer>().Single(c => c.transform.position == eye.transform.position);
		float patience = customer.Patience;
		Harness.Run("wait 2");
		Assert.Equal(4f, patience - customer.Patience, 1);

		Harness.Run("tap GoblinManager/EvilEye(Clone)");
		Assert.Null(Object.FindObjectOfType<EvilEye>());
		patience = customer.Patience;
		Harness.Run("wait 2");
		Assert.Equal(2f, patience - customer.Patience, 1);
	}

	static string Scroll()
	{
		return GameObject.Find("ToolManager/scroll").GetComponent<SpriteRenderer>().sprite.name;
	}

	[Fact]
	public void TheSunScrollHalvesImpatienceWhileActiveThenCoolsDownBeforeItIsReadyAgain()
	{
		// The sun scroll comes on the third day.
		Harness.Open(Harness.DayAfter(3) + "wait 10");
		Customer customer = Object.FindObjectOfType<Customer>();
		Assert.Equal("sun_scroll_ready", Scroll());
		Harness.Run("tap ToolManager");
		Assert.Equal("sun_scroll_active", Scroll());
		float patience = customer.Patience;
		Harness.Run("wait 4");
		Assert.Equal(2f, patience - customer.Patience, 1);

		// 10 s of effect, then 20 s of cooldown in which a tap does nothing.
		Harness.Run("wait 7; tap ToolManager");
		Assert.Equal("sun_scroll_inactive", Scroll());
		patience = customer.Patience;
		Harness.Run("wait 4");
		Assert.Equal(4f, patience - customer.Patience, 1);
		Harness.Run("wait 15");
		Assert.Equal("sun_scroll_ready", Scroll());
		Harness.Run("tap ToolManager");
		Assert.Equal("sun_scroll_active", Scroll());
	}

	[Fact]
	public void ThreeEventGiftsInADayOpenTheBonusWhoseAdDoublesThem()
	{
		string dir = Harness.SaveWith("", save => save.SetKeyValue("VENUE0_DAYS", 3));
		// From the fourth day on, the first three customers of a day in the gift's venue order two event drinks each.
		const string Serve = "drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 2; drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 2; "
			+ "drag WorkArea/Spot1/MixingCup(Clone) Walkers/Customer(Clone)/Cups/Cup1/ServingCup(Clone); wait 0.5; "
			+ "drag WorkArea/Spot2/MixingCup(Clone) Walkers/Customer(Clone)/Cups/Cup2/ServingCup(Clone); wait 3; tap Tip(Clone); wait 1; tap RedDispenser; wait 5.3; ";
		string output = Harness.Play(dir, Harness.DayAfter(0) + "wait 10; " + Serve + Serve + "screen; " + Serve + "wait 100; screen; press EventBonusFrame DidPressWatchAd; wait 2; screen; "
			+ "press EventBonusFrame DidPressBack; wait 3; screen; press EvalFrame DidPressBack; wait 10");

		string[] screens = Harness.Screens(output);
		Assert.Contains("text EventDropText: 2", screens[0]);
		Assert.Contains("frame EVENTBONUSFRAME Shown", screens[1]);
		Assert.Contains("text askText: You collected 3 event drops today! Watch a video to double them?", screens[1]);
		Assert.Contains("text dropsQuantityText: x 6", screens[2]);
		Assert.Contains("frame EVALFRAME Shown", screens[3]);
		Assert.Equal(6, Harness.LoadSave(dir).LevelForKey("CHRISTMAS_GIFTS_QUANTITY"));
	}

	[Fact]
	public void IronboarInnsFirstDayEndsOnItsEvaluationAndFromItsSecondTheGoblinScrollRevealsGoblinOrders()
	{
		// Thirty days at the tavern open the inn for purchase.
		const string Venue1 = "tap Map/VenueLocation1/MapVenue(Clone); wait 2; ";
		Harness.Open(Harness.Menu + Harness.DaysPlayed(30) + Harness.PlayToMap
			+ Venue1 + "press VenueFrame DidPressBuy; wait 1; press VenueFrame DidPressPlay; wait 100",
			save => { save.EarnCoins(5000); save.EarnRubyGems(10); save.EarnSapphireGems(10); });
		Harness.Until(() => PPFrameManager.Instance.CurrentFrame.Identifier == "EVALFRAME");
		Assert.Equal("EVALFRAME", PPFrameManager.Instance.CurrentFrame.Identifier);
		Assert.Equal(1, PlayerSaveData.Instance.LevelForKey("VENUE1_DAYS"));

		Harness.Run("press EvalFrame DidPressBack; wait 10; " + Venue1 + "press VenueFrame DidPressPlay; wait 12");
		int Hidden() => Object.FindObjectsOfType<Customer>().Count(c => Driver.Order(c)?.StartsWith("hidden") == true);
		Harness.UntilInADay(() => Hidden() > 0 && Scroll() == "goblin_scroll_ready");
		Assert.NotEqual(0, Hidden());
		Harness.Run("tap ToolManager");
		Assert.Equal("goblin_scroll_active", Scroll());
		Assert.Equal(0, Hidden());
	}

	[Fact]
	public void EventOrdersFollowTheChanceForTheirCountAndRarityAndOnlyMoreThanTwoGiftsOpenTheBonus()
	{
		// Two gifts are not enough for the bonus: the day ends on its evaluation.
		Harness.Open("scene Game; wait 8", save => save.SetKeyValue("VENUE0_DAYS", 3));
		GameManager.Instance.SpecialDropEarned();
		GameManager.Instance.SpecialDropEarned();
		GameManager.Instance.ForceEndDay();
		Harness.Run("wait 60");
		Assert.Equal("EVALFRAME", PPFrameManager.Instance.CurrentFrame.Identifier);

		Harness.Open("scene Game; wait 3", save => save.SetKeyValue("VENUE0_DAYS", 3));
		GameManager game = GameManager.Instance;
		// The chance of the day's n-th event order, times the customer's rarity bonus.
		Assert.Equal(1f, game.GetSpecialOrderChance(GuestRarity.Regular));
		Assert.Equal(2f, game.GetSpecialOrderChance(GuestRarity.Common));
		for (int i = 0; i < 3; i++) {
			game.EventOrderOrdered();
		}
		Assert.Equal(0f, game.GetSpecialOrderChance(GuestRarity.Regular));
		// An event customer who leaves unserved gives its turn back.
		game.EventOrderLost();
		Assert.Equal(1f, game.GetSpecialOrderChance(GuestRarity.Regular));
	}
}
