using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>A day in a venue: its flow, serving drinks, refills, the boss and the pause.</summary>
public class GameDayTests
{
	// The Game scene from the menu; the first customer waits at the counter 10 s after it loads.
	const string Day = Harness.ToDay + "wait 10; ";

	[Fact]
	public void ADayRunsFromPregameToEvaluationIsSavedAndLeadsBackToTheMap()
	{
		string dir = Harness.GrantedDataDir();
		string output = Harness.Play(dir, Harness.ToDay + "wait 4; screen; wait 6; screen; " + Harness.ServeFirst
			+ "tap Tip(Clone); wait 100; screen; press EvalFrame DidPressBack; wait 10; screen");

		int pregame = output.IndexOf("frame PREGAMEFRAME");
		Assert.True(pregame > 0);
		Assert.Contains("text DayText: Day 1", output);
		Assert.Contains("text GoalText: Serve 4 customers", output);
		int game = output.IndexOf("frame GAMEFRAME Shown", pregame);
		int eval = output.IndexOf("frame EVALFRAME Shown", game);
		Assert.True(game > 0 && eval > game);
		string result = output.Substring(eval);
		Assert.Contains("text DayText: Day 1 completed!", result);
		Assert.Contains("text ServedValue: 1", result);
		Assert.Contains("== scene MapScene", result);

		PlayerSaveData save = Harness.LoadSave(dir);
		Assert.Equal(1, save.LevelForKey("VENUE0_DAYS"));
		Assert.Equal(13f, save.CurrentCoins);
	}

	[Fact]
	public void ADrinkMatchingTheOrderIsPaidAndTippedAndAWrongOneIsNot()
	{
		string output = Harness.Play(Harness.GrantedDataDir(), Day + Harness.ServeFirst + "screen; tap Tip(Clone); wait 3; screen; "
			+ "drag CupArea/Slot2/MixingCup(Clone) YellowDispenser; wait 3; drag WorkArea/Spot1/MixingCup(Clone) Walkers/Customer(Clone); wait 45; screen");

		string[] screens = Harness.Screens(output);
		// Served and gone, the customer left coins on the counter that count only once tapped.
		Assert.Contains("text CoinText: 0", screens[screens.Length - 3]);
		Assert.Contains("text CustomerText: 1", screens[screens.Length - 3]);
		// The bill of 10 and a tip of ceil(0.25 x 10) = 3.
		Assert.Contains("text CoinText: 13", screens[screens.Length - 2]);
		// The yellow drink matched no order: nothing was paid, and its glass cost 2 when the
		// customer gave up.
		Assert.Contains("text CoinText: 11", screens[screens.Length - 1]);
		Assert.Contains("text CustomerText: 1", screens[screens.Length - 1]);
	}

	[Fact]
	public void AnEmptyDispenserIsRefilledForItsCostOnATap()
	{
		string dir = Harness.GrantedDataDir();
		string output = Harness.Play(dir, Day + "drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; "
			+ "drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 3; tap YellowDispenser; screen; "
			+ "tap RedDispenser; wait 1; screen; wait 3; screen; wait 100");

		string[] screens = Harness.Screens(output);
		// Two pours empty it; a tap on a dispenser that is not empty does nothing.
		Assert.Contains("text RefillText(Clone): Tap to refill", screens[0]);
		Assert.Contains("text CoinText: 0", screens[0]);
		Assert.Contains("text RefillText(Clone): Refilling...", screens[1]);
		Assert.Contains("text Expense(Clone): -5", screens[1]);
		Assert.Contains("text CoinText: -5", screens[1]);
		Assert.DoesNotContain("RefillText", screens[2]);
		// Full again: the day ends with none of its stock used.
		Assert.Equal(0, Harness.LoadSave(dir).LevelForKey("RED_DISP_USED"));
	}

	const string Boss = "Walkers/Boss(Clone)/Cups/";
	/// <summary>Two red drinks poured and set in the boss's two glasses.</summary>
	internal const string PourForBoss = "wait 10; drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 3; "
		+ "drag WorkArea/Spot1/MixingCup(Clone) " + Boss + "Cup1/ServingCup(Clone); wait 0.5; drag WorkArea/Spot2/MixingCup(Clone) " + Boss + "Cup2/ServingCup(Clone); wait 3; ";

	[Fact]
	public void TheBossComesOnTheTenthDayWithTwoHoneyedDrinksAndPaysDouble()
	{
		string dir = Harness.GrantedDataDir();
		// Honey comes on the sixth day; a snack refuses it, and the jar keeps that unit.
		string output = Harness.Play(dir, Harness.DayAfter(9) + "wait 4; screen; wait 6; "
			+ "drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 3; "
			+ "drag WorkArea/Spot1/MixingCup(Clone) Walkers/Boss(Clone); wait 8; tap Walkers/Customer(Clone); "
			+ "drag WorkArea/Spot1/MixingCup(Clone) " + Boss + "Cup1/ServingCup(Clone); wait 0.5; drag WorkArea/Spot2/MixingCup(Clone) " + Boss + "Cup2/ServingCup(Clone); wait 3; screen; "
			+ "tap Grill/SnackMaker1; wait 3.5; drag CondimentJar1 Grill/SnackMaker1/Slot1/Snack(Clone); tap AddOn(Clone); "
			+ "drag CondimentJar1 " + Boss + "Cup1/ServingCup(Clone); wait 1; screen; drag CondimentJar1 " + Boss + "Cup2/ServingCup(Clone); wait 3; tap Tip(Clone); wait 3; screen; wait 120");

		string[] screens = Harness.Screens(output);
		Assert.Contains("text DayText: Day 10", screens[0]);
		Assert.Contains("text GoalText: Serve the boss!", screens[0]);
		// With two glasses to fill the boss takes no loose cup, and while it stays no other
		// customer comes in.
		Assert.DoesNotContain("Nothing named WorkArea", output);
		Assert.Contains("Nothing named Walkers/Customer(Clone) on screen", screens[0]);
		// The boss asked for honey in both drinks: plain, or with honey in only one, is not its order.
		Assert.Contains("text CustomerText: 0", screens[1]);
		Assert.Contains("text CustomerText: 0", screens[2]);
		Assert.Contains("Nothing named AddOn(Clone) on screen", output);
		// Twice the bill of two drinks of 10 with honey of 3, and a tip of ceil(0.25 x 52) = 13.
		Assert.Contains("text CustomerText: 1", screens[3]);
		Assert.Contains("text CoinText: 63", screens[3]);
		Assert.Equal(2, Harness.LoadSave(dir).LevelForKey("HONEY_USED"));
	}

	[Fact]
	public void PauseFreezesTheDayAndResumesRestartsOrExits()
	{
		string dir = Harness.GrantedDataDir();
		// The back key pauses no day under the first day's tutorial, which ends once a tip is collected.
		string output = Harness.Play(dir, Day + Harness.ServeFirst + "tap Tip(Clone); wait 1; back; wait 1; screen; wait 200; back; wait 1; screen; "
			+ "press GameFrame DidPause; wait 1; press PauseFrame DidPressRestart; wait 4; screen; wait 7; "
			+ "press GameFrame DidPause; wait 1; press PauseFrame DidPressExit; wait 10; screen");

		string[] screens = Harness.Screens(output);
		Assert.Contains("frame PAUSEFRAME Shown\nframe GAMEFRAME Shown", screens[0]);
		// 200 s under the pause and the day is still on.
		Assert.Contains("frame GAMEFRAME Shown", screens[1]);
		Assert.DoesNotContain("PAUSEFRAME", screens[1]);
		Assert.Contains("frame PREGAMEFRAME", screens[2]);
		Assert.Contains("text DayText: Day 1", screens[2]);
		Assert.StartsWith(" MapScene", screens[3]);
		Assert.Equal(1, Harness.LoadSave(dir).LevelForKey("SHOW_LEVEL_AD"));
	}

	[Fact]
	public void OrdersKeepToTheVenueComponentBudget()
	{
		Harness.Open("wait 8; scene Game; wait 4");
		VenueData venue = GameManager.Instance.GetVenueForIndex(0);
		venue.ordersPerCustomer[0].chance = new PreferenceString("0/0/1");
		venue.componentsPerOrder[0].chance = new PreferenceString("0/1");
		var likesBoth = new PreferenceString("1/1/0/0/0");

		// Three orders of two components each: 2 + 2 + 1 fill a budget of 5, 2 + 2 one of 4.
		venue.totalComponents[0].max = 5;
		List<OrderData> orders = GameManager.Instance.GenerateOrderList(likesBoth);
		Assert.Equal(3, orders.Count);
		Assert.All(orders, order => Assert.Equal(OrderType.Cup, order.Type));
		venue.totalComponents[0].max = 4;
		Assert.Equal(2, GameManager.Instance.GenerateOrderList(likesBoth).Count);
		venue.totalComponents[0].max = 1;
		orders = GameManager.Instance.GenerateOrderList(likesBoth);
		CupData drink = Assert.IsType<DrinkOrderData>(Assert.Single(orders)).Data;
		Assert.Equal(CupSize.Small, drink.cupSize);
		Assert.Contains(Assert.Single(drink.fills).FillValue, new short[] { 1, 2 });
	}

	static CupData Drink(CupSize size, params Fill[] fills)
	{
		var drink = new CupData(size);
		foreach (Fill fill in fills) {
			drink.AddFill(fill);
		}
		return drink;
	}

	[Fact]
	public void ADrinkMatchesAnOrderWithTheSameFillsPouredInTheSameOrder()
	{
		Fill red = JsonUtility.FromJson<Fill>("{\"fillValue\":1}");
		Fill yellow = JsonUtility.FromJson<Fill>("{\"fillValue\":2}");
		// What a dispenser pours is a priced copy of the colour the order names.
		Fill poured = red.Copy();
		poured.fillPrice = 10;

		Assert.True(Drink(CupSize.Small, poured).Equals(Drink(CupSize.Small, red)));
		Assert.False(Drink(CupSize.Small, yellow).Equals(Drink(CupSize.Small, red)));
		Assert.False(Drink(CupSize.Medium, red).Equals(Drink(CupSize.Small, red)));
		Assert.True(Drink(CupSize.Medium, red, yellow).Equals(Drink(CupSize.Medium, poured, yellow)));
		Assert.False(Drink(CupSize.Medium, yellow, red).Equals(Drink(CupSize.Medium, red, yellow)));
	}

	[Fact]
	public void AFilledCupIsRefusedByItsOwnColourAndByAMixTheVenueLacks()
	{
		Harness.Open(Day + "drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; drag WorkArea/Spot1/MixingCup(Clone) RedDispenser; wait 3; "
			+ "drag WorkArea/Spot1/MixingCup(Clone) YellowDispenser; wait 3");

		Assert.NotNull(GameObject.Find("WorkArea/Spot1/MixingCup(Clone)"));
		Assert.Equal(1, GameObject.Find("RedDispenser").GetComponent<Dispenser>().UsedFills());
		Assert.Equal(0, GameObject.Find("YellowDispenser").GetComponent<Dispenser>().UsedFills());
	}

	[Fact]
	public void ServingOneOfSeveralItemsGivesEightPatienceUpToTheMaximum()
	{
		Harness.Open("wait 8; scene Game; wait 2");
		VenueData venue = GameManager.Instance.GetVenueForIndex(0);
		venue.ordersPerCustomer[0].chance = new PreferenceString("0/0/1");
		venue.totalComponents[0].max = 3;
		Harness.Run("wait 8; drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; drag CupArea/Slot2/MixingCup(Clone) RedDispenser; wait 3; "
			+ "drag WorkArea/Spot1/MixingCup(Clone) Walkers/Customer(Clone); wait 1");
		// A loose cup is for a customer with one glass left; this one has three.
		Assert.NotNull(GameObject.Find("WorkArea/Spot1/MixingCup(Clone)"));

		Customer customer = Object.FindObjectOfType<Customer>();
		customer.Patience = 10;
		Harness.Run("drag WorkArea/Spot1/MixingCup(Clone) Walkers/Customer(Clone)/Cups/Cup1/ServingCup(Clone); wait 2.5");
		// 10 and 8, less the 2.7 s the drag and the wait took.
		Assert.InRange(customer.Patience, 15f, 15.5f);

		float max = customer.customerData.maxPatience;
		customer.Patience = max - 2;
		Harness.Run("drag WorkArea/Spot2/MixingCup(Clone) Walkers/Customer(Clone)/Cups/Cup2/ServingCup(Clone); wait 2.5");
		Assert.InRange(customer.Patience, max - 2f, max - 0.5f);
		// One glass is still to be served, so the customer stays at the counter.
		Assert.NotNull(GameObject.Find("Walkers/Customer(Clone)/Cups/Cup3/ServingCup(Clone)"));
	}

	[Fact]
	public void TheClockRunsTheDayLengthAndTheGoalIsItOverTheMeanArrivalTime()
	{
		Harness.Open("wait 8; scene Game; wait 2");
		VenueData venue = GameManager.Instance.GetVenueForIndex(0);
		venue.dayDurationOverride = new[] { new RangeSpecificInt { startDay = 0, endDay = 0, value = 30 } };
		venue.arrivalRates[0].min = 5;
		venue.arrivalRates[0].max = 15;
		Harness.Run("wait 2");
		Assert.Equal("Serve 3 customers", Harness.Text("GoalText"));

		Harness.Run("wait 10");
		Assert.Equal(6f / 30f, Harness.ClockSpent(6), 2);
	}

	[Fact]
	public void TheDayEndsOnlyOnceTheLastCustomerHasLeftAndItsTipIsCollected()
	{
		Harness.Open(Day + "drag CupArea/Slot1/MixingCup(Clone) RedDispenser; wait 3; drag WorkArea/Spot1/MixingCup(Clone) Walkers/Customer(Clone); wait 2");
		GameManager.Instance.ForceEndDay();
		Harness.Run("wait 0.5");
		Assert.Equal("GAMEFRAME", PPFrameManager.Instance.CurrentFrame.Identifier);
		Assert.NotNull(Object.FindObjectOfType<Tip>());

		Harness.Run("wait 10");
		Assert.Equal("EVALFRAME", PPFrameManager.Instance.CurrentFrame.Identifier);
		// The bill of 10 and two emblems of 10: everyone left happy and nothing was wasted.
		Assert.Equal("30", Harness.Text("EarningsValue"));
		Assert.Equal(33f, PlayerSaveData.Instance.CurrentCoins);
	}
}
