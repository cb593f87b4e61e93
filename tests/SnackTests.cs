using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Snacks, add-ons, boosters and runes in a day, on a save that owns them.</summary>
public class SnackTests
{
	/// <summary>From the main menu of a save with days played into venue 0's day.</summary>
	internal const string ToPlayedDay = "wait 8; press MainMenuFrame DidPressPlay; wait 10; press DailyRewardFrame DidPressBack; wait 2; " + Harness.Venue0Day;
	const string Boss = "Walkers/Boss(Clone)/Cups/";
	const string PourForBoss = "wait 10; drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 3; "
		+ "drag WorkArea/Spot1/MixingCup(Clone) " + Boss + "Cup1/ServingCup(Clone); wait 0.5; drag WorkArea/Spot2/MixingCup(Clone) " + Boss + "Cup2/ServingCup(Clone); wait 3; ";
	const string Snack = "Grill/SnackMaker1/Slot1/Snack(Clone)";

	/// <summary>A save offline (its only copy) that has played the days and owns the items at level 1.</summary>
	internal static string Owning(int days, params string[] keys)
	{
		string dir = Harness.GrantedDataDir();
		Harness.Play(dir, "wait 8; press MainMenuFrame Save; wait 1", offline: "1");
		Harness.EditSave(dir, save => {
			save.SetKeyValue("VENUE0_DAYS", days);
			foreach (string key in keys) {
				save.SetKeyValue(key, 1);
			}
		});
		return dir;
	}

	[Fact]
	public void TheGrillCooksASnackForTheCustomerAndTheBinTakesItOnlyOnceTopped()
	{
		string dir = Owning(0, "SKEWER_UNLOCK", "SKEWER_LEVEL", "HERBS_UNLOCK", "HERBS_LEVEL");
		string output = Harness.Play(dir, Harness.ToDay + "wait 10; tap Grill/SnackMaker1; screen; wait 3.5; "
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
	public void HoneyOnTheBossDrinksMakesThemMatchItsOrder()
	{
		string dir = Owning(9, "HONEY_UNLOCK", "HONEY_LEVEL");
		string output = Harness.Play(dir, ToPlayedDay + PourForBoss + "screen; drag CondimentJar1 " + Boss + "Cup1/ServingCup(Clone); wait 1; screen; "
			+ "drag CondimentJar1 " + Boss + "Cup2/ServingCup(Clone); wait 3; tap Tip(Clone); wait 3; screen; wait 120", offline: "1");

		string[] screens = Harness.Screens(output);
		// The boss asked for honey in both drinks: plain, or with honey in only one, is not its order.
		Assert.Contains("text CustomerText: 0", screens[0]);
		Assert.Contains("text CustomerText: 0", screens[1]);
		// Twice the bill of two drinks of 10 with honey of 3, and a tip of ceil(0.25 x 52) = 13.
		Assert.Contains("text CustomerText: 1", screens[2]);
		Assert.Contains("text CoinText: 65", screens[2]);
		Assert.Equal(2, Harness.LoadSave(dir).LevelForKey("HONEY_USED"));
	}

	[Fact]
	public void ARuneIsCastOnACupAndTheNextOnlyAfterTheCooldown()
	{
		string dir = Owning(9, "FIRE_RUNE_UNLOCK", "FIRE_RUNE_LEVEL", "FIRE_RUNE_COOLDOWN");
		string rune = "drag RuneManager/RuneSlot1/RuneSpawner(Clone) " + Boss;
		string output = Harness.Play(dir, ToPlayedDay + PourForBoss + rune + "Cup1/ServingCup(Clone); wait 1; " + rune + "Cup2/ServingCup(Clone); wait 1; screen; "
			+ "wait 8; " + rune + "Cup2/ServingCup(Clone); wait 3; tap Tip(Clone); wait 3; screen", offline: "1");

		string[] screens = Harness.Screens(output);
		// The spawner cools down for 10 s after a cast, so the second drink still lacks its rune.
		Assert.Contains("text CustomerText: 0", screens[0]);
		// Twice the bill of two drinks of 10 with a rune of 4, and a tip of ceil(0.25 x 56) = 14.
		Assert.Contains("text CustomerText: 1", screens[1]);
		Assert.Contains("text CoinText: 70", screens[1]);
	}

	static void Own(PlayerSaveData save, string item, int level = 1)
	{
		save.SetKeyValue(item + "_UNLOCK", 1);
		save.SetKeyValue(item + "_LEVEL", level);
	}

	[Fact]
	public void ABoosterFromTheBagGoesToTheCustomerWhoAsksForIt()
	{
		Harness.Open(Harness.ToDay + "wait 10", save => { Own(save, "RUBY"); save.EarnRubyGems(20); });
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

		Harness.Run("drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; drag WorkArea/Spot1/MixingCup(Clone) Walkers/Asker; wait 3; tap Tip(Clone); wait 3");
		int bill = 10 + amount;
		Assert.Equal((bill + Mathf.CeilToInt(0.25f * bill)).ToString(), Harness.Text("CoinText"));
	}

	[Fact]
	public void ASnackIsPricedAtItsUpgradeLevelOnTheGrillAndInOrders()
	{
		Harness.Open("scene Game; wait 8; tap Grill/SnackMaker1; wait 3.5", save => Own(save, "SKEWER", 2));
		Assert.Equal(8f, Object.FindObjectOfType<Snack>().snackData.price);
		Assert.Equal(8f, GameManager.Instance.GenerateSnackOrder(1).Data.price);
		PlayerSaveData.Instance.SetKeyValue("SKEWER_LEVEL", 1);
		Assert.Equal(5f, GameManager.Instance.GenerateSnackOrder(1).Data.price);
	}

	[Fact]
	public void TheBoosterBagShowsFullAboveAHundredHalfAboveTenAndLowAboveNone()
	{
		Harness.Open("scene Game; wait 4", save => { Own(save, "RUBY"); save.EarnRubyGems(150); });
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
		Harness.Open("scene Game; wait 12; drag RuneManager/RuneSlot1/RuneSpawner(Clone) Walkers/Customer(Clone)/Cups/Cup1/ServingCup(Clone); wait 1",
			save => { Own(save, "FIRE_RUNE", 2); save.SetKeyValue("FIRE_RUNE_COOLDOWN", 2); });
		CupData cup = Object.FindObjectOfType<ServingCup>().CupData;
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
