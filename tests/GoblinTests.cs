using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Goblin thieves, the evil eye, scrolls and event gifts in a day.</summary>
public class GoblinTests
{
	const string Thief = "GoblinManager/GoblinThief(Clone)";

	[Fact]
	public void AGoblinStealsAnUncollectedTipAndATapSendsItOffForTwentyCoins()
	{
		// The first tip ends the tutorial; the next one is left for a thief.
		Harness.Open(Harness.ToDay + "wait 10; " + Harness.ServeFirst + "tap Tip(Clone); wait 2", save => save.SetKeyValue("GOBLIN_THIEF_UNLOCK", 1));
		Assert.Equal("13", Harness.Text("CoinText"));

		// Left alone, the tip is taken.
		ServeRedToAWaitingCustomer();
		Harness.Until(() => Object.FindObjectOfType<GoblinThief>() != null);
		Harness.Until(() => Object.FindObjectOfType<Tip>() == null);
		Harness.Run("wait 2");
		Assert.Equal("13", Harness.Text("CoinText"));

		// Tapped away, the goblin drops 20 coins and the tip stays to be collected (the emptied
		// dispenser is refilled for 5 first).
		Harness.Run("tap RedDispenser; wait 5");
		ServeRedToAWaitingCustomer();
		Harness.Until(() => Object.FindObjectOfType<GoblinThief>() != null);
		Harness.Run("tap " + Thief + "; wait 0.1; tap Tip(Clone); wait 2");
		Assert.Equal("41", Harness.Text("CoinText"));
	}

	[Fact]
	public void TheEvilEyeDoublesACustomersImpatienceUntilItIsTappedAway()
	{
		Harness.Open(Harness.ToDay + "wait 5", save => save.SetKeyValue("EVIL_EYE_UNLOCK", 1));
		// Now and then an evil eye comes over a customer at the counter.
		Harness.Until(() => Object.FindObjectOfType<EvilEye>() != null);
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
		Harness.Open(Harness.ToDay + "wait 10", save => {
			foreach (string key in new[] { "UNLOCK", "EFFECT", "DURATION", "COOLDOWN" }) {
				save.SetKeyValue("SUN_SCROLL_" + key, 1);
			}
		});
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
		string dir = SnackTests.Owning(3);
		// From the fourth day on, the first three customers of a day in the gift's venue order two event drinks each.
		const string Serve = "drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 2; drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 2; "
			+ "drag WorkArea/Spot1/MixingCup(Clone) Walkers/Customer(Clone)/Cups/Cup1/ServingCup(Clone); wait 0.5; "
			+ "drag WorkArea/Spot2/MixingCup(Clone) Walkers/Customer(Clone)/Cups/Cup2/ServingCup(Clone); wait 3; tap Tip(Clone); wait 1; tap RedDispenser; wait 5.3; ";
		string output = Harness.Play(dir, SnackTests.ToPlayedDay + "wait 10; " + Serve + Serve + "screen; " + Serve + "wait 100; screen; press EventBonusFrame DidPressWatchAd; wait 2; screen; "
			+ "press EventBonusFrame DidPressBack; wait 3; screen; press EvalFrame DidPressBack; wait 10");

		string[] screens = Harness.Screens(output);
		Assert.Contains("text EventDropText: 2", screens[0]);
		Assert.Contains("frame EVENTBONUSFRAME Shown", screens[1]);
		Assert.Contains("text askText: You collected 3 event drops today! Watch a video to double them?", screens[1]);
		Assert.Contains("text dropsQuantityText: x 6", screens[2]);
		Assert.Contains("frame EVALFRAME Shown", screens[3]);
		Assert.Equal(6, Harness.LoadSave(dir).LevelForKey("CHRISTMAS_GIFTS_QUANTITY"));
	}

	static void ServeRedToAWaitingCustomer()
	{
		Customer customer = null;
		Harness.Until(() => (customer = Object.FindObjectsOfType<Customer>().FirstOrDefault(c => c.CanBeAnnoyed())) != null);
		var driver = new Driver(System.IO.TextWriter.Null);
		driver.Drag(GameObject.Find("CupArea").GetComponentInChildren<Cup>().gameObject, GameObject.Find("RedDispenser"));
		Harness.Run("wait 3");
		driver.Drag(GameObject.Find("WorkArea").GetComponentInChildren<Cup>().gameObject, customer.gameObject);
	}

	/// <summary>The one customer in the shop stands at the counter ready to order.</summary>
	static bool CustomerWaits()
	{
		Customer[] customers = Object.FindObjectsOfType<Customer>();
		return customers.Length == 1 && customers[0].CanBeAnnoyed();
	}

	[Fact]
	public void AThiefComesOnlyForATipStillLyingThereAndTakesItFiveSecondsAfterItCame()
	{
		Harness.Open("scene Game; wait 3", save => save.SetKeyValue("GOBLIN_THIEF_UNLOCK", 1));
		GoblinManager goblins = Object.FindObjectOfType<GoblinManager>();
		goblins.goblinThiefShowTimeMin = goblins.goblinThiefShowTimeMax = 2f;

		// The tip falls 1.4 to 1.9 s after serving: collected at 2.5 s, before the thief is due, none comes.
		Harness.Until(CustomerWaits);
		Harness.Run(Harness.ServeRed + "wait 2.5; tap Tip(Clone); wait 3");
		Assert.Null(Object.FindObjectOfType<GoblinThief>());
		Assert.Equal("13", Harness.Text("CoinText"));
		// Collected with the thief beside it: the thief leaves with nothing.
		Harness.Until(CustomerWaits);
		Harness.Run(Harness.ServeRed);
		Harness.Until(() => Object.FindObjectOfType<GoblinThief>() != null);
		Harness.Run("tap Tip(Clone); wait 2");
		Assert.Null(Object.FindObjectOfType<GoblinThief>());
		Assert.Equal("26", Harness.Text("CoinText"));
		// Left alone, it is taken 5 s after the thief came (the dispenser is refilled first).
		Harness.Until(CustomerWaits);
		Harness.Run("tap RedDispenser; wait 3.5; " + Harness.ServeRed);
		Harness.Until(() => Object.FindObjectOfType<GoblinThief>() != null);
		Harness.Run("wait 4.9");
		Assert.NotNull(Object.FindObjectOfType<Tip>());
		Harness.Run("wait 0.3");
		Assert.Null(Object.FindObjectOfType<Tip>());
		// Nothing but the refill of 5 has changed the coins.
		Assert.Equal("21", Harness.Text("CoinText"));
		Assert.Equal("3", Harness.Text("CustomerText"));
	}

	[Fact]
	public void TheGoblinScrollIsActiveForItsDurationThenCoolsDownForItsCooldown()
	{
		Harness.Open("scene Game", save => {
			foreach (string key in new[] { "UNLOCK", "DURATION", "COOLDOWN" }) {
				save.SetKeyValue("GOBLIN_SCROLL_" + key, key == "UNLOCK" ? 1 : 2);
			}
		});
		Harness.Until(() => Object.FindObjectOfType<GoblinManager>() != null);
		// A venue uses the first scroll it lists: here the goblin scroll.
		Object.FindObjectOfType<GoblinManager>().availabilityList.GetAvailableItems(0).toolKeys = new[] { "GOBLIN_SCROLL_UNLOCK" };
		Harness.Run("wait 8");
		Assert.Equal("goblin_scroll_ready", Scroll());
		Assert.False(GameManager.Instance.GetGoblinScrollEffect());

		Harness.Run("tap ToolManager");
		Assert.True(GameManager.Instance.GetGoblinScrollEffect());
		Assert.Equal(0f, GameManager.Instance.GetSunScrollEffect());
		// Level 2: 15 s of effect and 15 s of cooldown.
		Harness.Run("wait 14.5");
		Assert.True(GameManager.Instance.GetGoblinScrollEffect());
		Harness.Run("wait 1; tap ToolManager");
		Assert.False(GameManager.Instance.GetGoblinScrollEffect());
		Assert.Equal("goblin_scroll_inactive", Scroll());
		Harness.Run("wait 13.5");
		Assert.Equal("goblin_scroll_inactive", Scroll());
		Harness.Run("wait 1");
		Assert.Equal("goblin_scroll_ready", Scroll());
	}

	[Fact]
	public void EventOrdersFollowTheChanceForTheirCountAndRarityAndOnlyMoreThanTwoGiftsOpenTheBonus()
	{
		string EndOfDay(int gifts)
		{
			Harness.Open("scene Game; wait 8", save => save.SetKeyValue("VENUE0_DAYS", 3));
			for (int i = 0; i < gifts; i++) {
				GameManager.Instance.SpecialDropEarned();
			}
			GameManager.Instance.ForceEndDay();
			Harness.Run("wait 60");
			return PPFrameManager.Instance.CurrentFrame.Identifier;
		}

		Assert.Equal("EVALFRAME", EndOfDay(2));
		Assert.Equal("EVENTBONUSFRAME", EndOfDay(3));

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
