using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Snacks, add-ons, boosters and runes in a day, each reached by the days that unlock it.</summary>
public class SnackTests
{
	const string Boss = "Walkers/Boss(Clone)/Cups/";
	const string Snack = Harness.Snack;

	/// <summary>
	/// A customer at the counter whose bubble shows the wanted order, as `screen` prints it; the day
	/// is restarted until one comes.
	/// </summary>
	static Customer Awaiting(System.Func<string, bool> wanted)
	{
		Customer found = null;
		Harness.UntilInADay(() => (found = Object.FindObjectsOfType<Customer>().FirstOrDefault(c => Driver.Order(c) is string order && wanted(order))) != null);
		return found;
	}

	[Fact]
	public void TheGrillCooksASnackForTheCustomerAndTheBinTakesItOnlyOnceTopped()
	{
		// The first day played brings the grill and the herbs; now and then a customer orders a skewer with them.
		Harness.Open(Harness.DayAfter(1));
		Awaiting(order => order.StartsWith("snack SKEWER + HERBS")).name = "Asker";
		Harness.Run("tap Grill/SnackMaker1; wait 3.5");
		// A snack costs 2 to cook; cooked without the herbs the customer asked for, it is refused.
		Assert.Equal("-2", Harness.Text("CoinText"));
		Harness.Run("drag " + Snack + " Walkers/Asker; wait 1");
		Assert.Equal("0", Harness.Text("CustomerText"));
		// With herbs it is served: the skewer of 5, herbs of 2 and a tip of ceil(0.25 x 7) = 2.
		Harness.Run("drag GarnishSack1 " + Snack + "; drag " + Snack + " Walkers/Asker; wait 2; tap Tip(Clone); wait 2");
		Assert.Equal("1", Harness.Text("CustomerText"));
		Assert.Equal("7", Harness.Text("CoinText"));
		// A plain snack stays out of the bin (it is still there to be topped); a topped one is waste.
		Harness.Run("tap Grill/SnackMaker1; wait 3.5; drag " + Snack + " TrashBin; wait 1");
		Assert.NotNull(GameObject.Find(Snack));
		Assert.Equal("5", Harness.Text("CoinText"));
		Harness.Run("drag GarnishSack1 " + Snack + "; drag " + Snack + " TrashBin; wait 151");
		Assert.Equal("1", Harness.Text("GoodsServedValue"));
		Assert.Equal("1", Harness.Text("WastedValue"));
		// The sack's stock left is kept for the next day.
		Assert.Equal(2, Harness.LoadSave(System.Environment.GetEnvironmentVariable("GAME_DATA_DIR")).LevelForKey("HERBS_USED"));
	}

	[Fact]
	public void ARuneIsCastOnACupAndTheNextOnlyAfterTheCooldown()
	{
		// The rune comes on the fifth day; the second boss asks for honey and a rune in each drink.
		string rune = "drag RuneManager/RuneSlot1/RuneSpawner(Clone) " + Boss;
		string honey = "drag CondimentJar1 " + Boss + "Cup1/ServingCup(Clone); drag CondimentJar1 " + Boss + "Cup2/ServingCup(Clone); ";
		string output = Harness.Play(Harness.GrantedDataDir(), Harness.DayAfter(19) + GameDayTests.PourForBoss + honey + rune + "Cup1/ServingCup(Clone); wait 1; "
			+ rune + "Cup2/ServingCup(Clone); wait 1; screen; wait 8; " + rune + "Cup2/ServingCup(Clone); wait 3; tap Tip(Clone); wait 3; screen", offline: "1");

		string[] screens = Harness.Screens(output);
		// The spawner cools down for 10 s after a cast, so the second drink still lacks its rune.
		Assert.Contains("text CustomerText: 0", screens[0]);
		// Twice the bill of two drinks of 10 with honey of 3 and a rune of 4, and a tip of
		// ceil(0.25 x 68) = 17.
		Assert.Contains("text CustomerText: 1", screens[1]);
		Assert.Contains("text CoinText: 85", screens[1]);
	}

	[Fact]
	public void ABoosterFromTheBagGoesToTheCustomerWhoAsksForIt()
	{
		// The bag comes on the second day; a customer asks for a booster now and then, and its bubble
		// shows the amount it pays.
		Harness.Open(Harness.DayAfter(2), save => save.EarnRubyGems(20));
		Customer asker = Awaiting(order => order.Contains("booster"));
		string order = Driver.Order(asker);
		int amount = int.Parse(order.Split(' ').Last());
		asker.name = "Asker";
		Harness.Run("drag BoosterBag1 Walkers/Asker; wait 1");
		Assert.Equal(19, Object.FindObjectOfType<BoosterMaker>().GetQuantity());
		Assert.Equal(asker.customerData.maxPatience, asker.Patience);

		// What it ordered beside: a drink of 10, or a skewer with herbs of 7 less its cooking of 2;
		// a tip on both.
		Harness.Serve(asker);
		Harness.Until(() => Object.FindObjectOfType<Tip>() != null);
		bool snack = order.StartsWith("snack");
		int bill = (snack ? 7 : 10) + amount;
		string coins = (bill + Mathf.CeilToInt(0.25f * bill) - (snack ? 2 : 0)).ToString();
		Harness.Run("tap Tip(Clone)");
		Harness.Until(() => Harness.Text("CoinText") == coins);
		Assert.Equal(coins, Harness.Text("CoinText"));
	}

	[Fact]
	public void ASnackIsPricedAtItsUpgradeLevelOnTheGrillAndInOrders()
	{
		Harness.Open(Harness.Menu + Harness.DaysPlayed(1));
		PlayerSaveData.Instance.SetKeyValue("SKEWER_LEVEL", 2);
		Harness.Run("scene Game; wait 8; tap Grill/SnackMaker1; wait 3.5");
		Assert.Equal(8f, Object.FindObjectOfType<Snack>().snackData.price);
		Assert.Equal(8f, GameManager.Instance.GenerateSnackOrder(1).Data.price);
		PlayerSaveData.Instance.SetKeyValue("SKEWER_LEVEL", 1);
		Assert.Equal(5f, GameManager.Instance.GenerateSnackOrder(1).Data.price);
	}

	[Fact]
	public void TheBoosterBagShowsFullAboveAHundredHalfAboveTenAndLowAboveNone()
	{
		Harness.Open(Harness.Menu + Harness.DaysPlayed(2) + "scene Game; wait 4", save => save.EarnRubyGems(150));
		BoosterMaker bag = Object.FindObjectOfType<BoosterMaker>();
		SpriteRenderer gems = GameObject.Find("BoosterBag1/gemRenderer").GetComponent<SpriteRenderer>();
		Assert.Equal("rubies_full", gems.sprite.name);
		string Shown(int quantity)
		{
			bag.SetQuantity(quantity);
			return gems.sprite.name;
		}
		Assert.Equal(new[] { "rubies_full", "rubies_half", "rubies_half", "rubies_low", "rubies_low", "rubies_empty" },
			new[] { 101, 100, 11, 10, 1, 0 }.Select(Shown));
	}

	[Fact]
	public void ARuneAddsItsLevelsPriceAndItsPatienceButNoDiscardCostAndCoolsDownByItsLevel()
	{
		Harness.Open(Harness.Menu + Harness.DaysPlayed(5));
		PlayerSaveData.Instance.SetKeyValue("FIRE_RUNE_LEVEL", 2);
		PlayerSaveData.Instance.SetKeyValue("FIRE_RUNE_COOLDOWN", 2);
		// From the fourth day the first customers order two event drinks.
		Harness.Run("scene Game; wait 12; drag RuneManager/RuneSlot1/RuneSpawner(Clone) Walkers/Customer(Clone)/Cups/Cup1/ServingCup(Clone); wait 1");
		CupData cup = GameObject.Find("Walkers/Customer(Clone)/Cups/Cup1/ServingCup(Clone)").GetComponent<ServingCup>().CupData;
		Assert.Single(cup.runes);
		Assert.Equal(6f, cup.price);
		Assert.Equal(3f, cup.patience);
		Assert.Equal(0f, cup.discardCost);

		RuneSpawner spawner = Object.FindObjectOfType<RuneSpawner>();
		Harness.Run("wait 6");
		Assert.NotNull(spawner.cooldownRoutine);
		Harness.Run("wait 2");
		Assert.Null(spawner.cooldownRoutine);
	}

	[Fact]
	public void AddOnsMatchAnOrderByTheirIndexAndGoOnlyWhereTheyArePlaced()
	{
		AddOnData Condiment(int index, float price) => new AddOnData("HONEY", index, AddOnType.Condiment, AddOnPlacement.Drink, price, 0, 0);
		AddOnData Garnish(int index, AddOnPlacement placement) => new AddOnData("HERBS", index, AddOnType.Garnish, placement, 2, 0, 0);
		CupData Drink(params AddOnData[] addOns)
		{
			var drink = new CupData(CupSize.Small);
			addOns.ToList().ForEach(drink.AddAddOn);
			return drink;
		}
		SnackData Skewer(params AddOnData[] addOns)
		{
			var snack = new SnackData("SKEWER", 5, 5);
			addOns.ToList().ForEach(snack.AddAddOn);
			return snack;
		}

		Assert.True(Drink(Condiment(0, 5)).Equals(Drink(Condiment(0, 3))));
		Assert.False(Drink(Condiment(1, 3)).Equals(Drink(Condiment(0, 3))));
		Assert.False(Drink().Equals(Drink(Condiment(0, 3))));
		Assert.True(Skewer(Garnish(7, AddOnPlacement.Snack)).Equals(Skewer(Garnish(7, AddOnPlacement.Snack))));
		Assert.False(Skewer(Garnish(6, AddOnPlacement.Snack)).Equals(Skewer(Garnish(7, AddOnPlacement.Snack))));
		Assert.False(Skewer().Equals(Skewer(Garnish(7, AddOnPlacement.Snack))));

		// One add-on of each kind, and only where it is placed: a drink or a snack.
		Assert.False(Drink(Condiment(0, 3)).CanAdd(Condiment(1, 3)));
		Assert.True(Drink(Condiment(0, 3)).CanAdd(Garnish(3, AddOnPlacement.Drink)));
		Assert.False(Drink().CanAdd(Garnish(7, AddOnPlacement.Snack)));
		Assert.False(Skewer().CanAdd(Condiment(0, 3)));
		Assert.False(Skewer(Garnish(7, AddOnPlacement.Snack)).CanAdd(Garnish(7, AddOnPlacement.Snack)));
	}
}
