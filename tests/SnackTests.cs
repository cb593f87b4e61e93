using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Snacks, add-ons, boosters and runes in a day, each reached by the days that unlock it.</summary>
public class SnackTests
{
	const string Boss = "Walkers/Boss(Clone)/Cups/";
	const string Snack = "Grill/SnackMaker1/Slot1/Snack(Clone)";
	/// <summary>A skewer cooked and topped with herbs, as the customers order it once the grill is there.</summary>
	internal const string CookSkewer = "tap Grill/SnackMaker1; wait 3.5; drag GarnishSack1 " + Snack + "; ";

	[Fact]
	public void TheGrillCooksASnackForTheCustomerAndTheBinTakesItOnlyOnceTopped()
	{
		// The first day played brings the grill and the herbs.
		string dir = Harness.GrantedDataDir();
		string output = Harness.Play(dir, Harness.DayAfter(1) + "wait 10; tap Grill/SnackMaker1; screen; wait 3.5; "
			+ "drag " + Snack + " Walkers/Customer(Clone); wait 1; screen; drag GarnishSack1 " + Snack + "; drag " + Snack + " Walkers/Customer(Clone); wait 2; "
			+ "tap Tip(Clone); wait 2; screen; tap Grill/SnackMaker1; wait 3.5; drag " + Snack + " TrashBin; wait 1; screen; "
			+ "drag GarnishSack1 " + Snack + "; drag " + Snack + " TrashBin; wait 1; screen; wait 150; screen", offline: "1");

		string[] screens = Harness.Screens(output);
		// A snack costs 2 to cook; cooked without the herbs the customer asked for, it is refused.
		Assert.Contains("text CoinText: -2", screens[0]);
		Assert.Contains("text CustomerText: 0", screens[1]);
		// With herbs it is served: the skewer of 5, herbs of 2 and a tip of ceil(0.25 x 7) = 2.
		Assert.Contains("text CustomerText: 1", screens[2]);
		Assert.Contains("text CoinText: 7", screens[2]);
		// A plain snack stays out of the bin (it is still there to be topped); a topped one is waste.
		Assert.DoesNotContain("Nothing named", output);
		Assert.Contains("text CoinText: 5", screens[4]);
		Assert.Contains("text GoodsServedValue: 1", screens[5]);
		Assert.Contains("text WastedValue: 1", screens[5]);
		// The sack's stock left is kept for the next day.
		Assert.Equal(2, Harness.LoadSave(dir).LevelForKey("HERBS_USED"));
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
		// The bag comes on the second day.
		Harness.Open(Harness.DayAfter(2) + "wait 10", save => save.EarnRubyGems(20));
		// A customer asks for a booster now and then; its bubble shows the amount it pays.
		Customer asker = null;
		for (int t = 0; t < 60 && asker == null; t++) {
			Harness.Run("wait 1");
			asker = Object.FindObjectsOfType<Customer>().FirstOrDefault(c => c.IsBoosterAllowed(new BoosterData("RUBY", 0, null, 0)));
		}
		Assert.NotNull(asker);
		int amount = int.Parse(Object.FindObjectsOfType<BoosterBubble>().Single(b => b.IsActive()).price.text);
		asker.name = "Asker";
		Harness.Run("drag BoosterBag1 Walkers/Asker; wait 1");
		Assert.Equal(19, Object.FindObjectOfType<BoosterMaker>().GetQuantity());
		Assert.Equal(asker.customerData.maxPatience, asker.Patience);

		Harness.Run(CookSkewer + "drag " + Snack + " Walkers/Asker");
		Harness.Until(() => Object.FindObjectOfType<Tip>() != null);
		// The skewer with herbs of 7 and the booster, a tip on both, less the skewer's cooking of 2.
		int bill = 7 + amount;
		string coins = (bill + Mathf.CeilToInt(0.25f * bill) - 2).ToString();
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
