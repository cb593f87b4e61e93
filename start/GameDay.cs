using System.Collections.Generic;
using Lanretor.Touch;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Game scene: a day in a venue. The venue's lists come from src/Resources/Data, the lists the
/// map shares (guests, achievements, unlocks, daily tasks) from src/Resources; the platform events
/// are an empty list.
/// </summary>
public static class GameDay
{
	public static void Register()
	{
		// Scene runs for scene "Game"; the other registers add the Game prefabs that Scene
		// fetches.
		SceneManager.Register("Game", Scene);
		GameDayPrefabs.Register();
		GameDayFrames.Register();
		GameDayStock.Register();
		GameDayGoblins.Register();
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
		// Only the pause frame is set here; the other frames are set on GameManager in Scene.
		manager.pauseFramePrefab = Prefabs.Get("Game/PauseFrame");
	}

	static T Data<T>(string name) where T : ScriptableObject
	{
		// Loads from the Data folder under Resources; a missing asset gives null.
		return Resources.Load<T>("Data/" + name);
	}

	static T Empty<T>() where T : ScriptableObject
	{
		// A fresh instance with every field at its default.
		return ScriptableObject.CreateInstance<T>();
	}

	/// <summary>The touch area of a drop area or button.</summary>
	public static BoxCollider2D Touch(GameObject go, float width, float height)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		// Size is in world units, centered on the object.
		box.size = new Vector2(width, height);
		return box;
	}

	public static void Scene()
	{
		Build.Camera();

		VenueList venues = Data<VenueList>("VenueList");
		MiscellaneousList misc = Data<MiscellaneousList>("MiscellaneousList");
		// The misc list gets the same venue list instance that GameManager, the venue manager and
		// the generator receive.
		Build.Set(misc, "venueList", venues);
		PotionMasterList recipes = Data<PotionMasterList>("PotionMasterList");
		DispenserList dispenserList = Data<DispenserList>("DispenserList");
		OrderAvailabilityList availability = Data<OrderAvailabilityList>("OrderAvailabilityList");
		CupList cups = Data<CupList>("CupList");
		Build.Set(cups, "cupTemplate", Prefabs.Get("Game/ServingCup"));
		CustomerList customers = Data<CustomerList>("CustomerList");
		// Presets and voices are attached before the customer list is wrapped in the master list.
		customers.customerPresets = Data<CustomerPresetList>("CustomerPresetList");
		customers.customerVoices = Data<CustomerVoiceList>("CustomerVoiceList");
		CustomerMasterList masterList = Empty<CustomerMasterList>();
		// The master list holds only this one customer list.
		masterList.lists = new[] { customers };
		RuneAssets runes = Data<RuneAssets>("RuneAssets");
		// Runs on the rune and cup lists before they are handed to any component.
		GameDayStock.RuneEffects(runes, cups);
		BoosterList boosters = Data<BoosterList>("BoosterList");
		ToolList tools = Data<ToolList>("ToolList");
		GrillAssets grillAssets = Data<GrillAssets>("GrillAssets");

		// Made with a RectTransform so the cast below works and its size is set before the Canvas
		// is added.
		GameObject worldCanvas = new GameObject("WorldCanvas", typeof(RectTransform));
		((RectTransform)worldCanvas.transform).sizeDelta = new Vector2(1920f, 1080f);
		GameObject gameCanvas = Build.Object("GameCanvas");

		GameObject managerObject = Build.Object("GameManager");
		GameManager manager = managerObject.AddComponent<GameManager>();
		Build.Set(manager, "recipeList", recipes);
		Build.Set(manager, "dispenserList", dispenserList);
		Build.Set(manager, "addOnList", Data<AddOnList>("AddOnList"));
		Build.Set(manager, "runeAssets", runes);
		// The same rune asset fills both runeAssets and runeList.
		Build.Set(manager, "runeList", runes);
		Build.Set(manager, "masterList", masterList);
		Build.Set(manager, "snackList", Data<SnackList>("SnackList"));
		Build.Set(manager, "boosterList", boosters);
		Build.Set(manager, "miscList", misc);
		Build.Set(manager, "venueList", venues);
		Build.Set(manager, "cupList", cups);
		Build.Set(manager, "toolList", tools);
		Build.Set(manager, "achievementsList", Resources.Load<AchievementsList>("AchievementsList"));
		Build.Set(manager, "leaderboardsList", Data<LeaderboardsList>("LeaderboardsList"));
		Build.Set(manager, "googleEventsList", Empty<GoogleEventsList>());
		Build.Set(manager, "availabilityList", availability);
		Build.Set(manager, "unlocks", Resources.Load<UnlockList>("UnlockList"));
		Build.Set(manager, "dailyTaskList", Resources.Load<DailyTaskList>("DailyTaskList"));
		Build.Set(manager, "eventDropChanceList", Data<EventDropChanceList>("EventDropChanceList"));
		Build.Set(manager, "eventOrderList", Data<EventOrderList>("EventOrderList"));
		Build.Set(manager, "worldCanvas", worldCanvas.AddComponent<Canvas>());
		Build.Set(manager, "gameCanvas", gameCanvas.AddComponent<Canvas>());
		Build.Set(manager, "assetBundlesToLoad", new List<string> { "game" });
		// GetComponent gives null if a prefab lacks that frame component.
		manager.pregameFramePrefab = Prefabs.Get("Game/PregameFrame").GetComponent<PregameFrame>();
		manager.gameFramePrefab = Prefabs.Get("Game/GameFrame").GetComponent<GameFrame>();
		manager.evalFramePrefab = Prefabs.Get("Game/EvalFrame").GetComponent<EvalFrame>();
		manager.eventBonusFramePrefab = Prefabs.Get("Game/EventBonusFrame").GetComponent<EventBonusFrame>();
		Build.Done(managerObject);

		Build.Object("FrameLoader").AddComponent<GameFrameLoader>();
		Build.Object("UpgradeManager").AddComponent<UpgradeManager>();

		Tutorials.Place();

		GameObject expenses = Build.Object("ExpenseSpriter");
		// AddOnMaker finds this object by this tag to show restock costs; Unity throws if the tag
		// is not defined in the project.
		expenses.tag = "ExpenseSpriter";
		Build.Set(expenses.AddComponent<ExpenseSpriter>(), "expensePrefab", Prefabs.Get("Game/Expense"));
		Build.Done(expenses);

		Customers(venues, masterList, availability);

		GameObject venueObject = Build.Object("VenueManager");
		VenueManager venue = venueObject.AddComponent<VenueManager>();
		Build.Set(venue, "upgradeList", Data<VenueUpgradeList>("VenueUpgradeList"));
		Build.Set(venue, "venueList", venues);
		Build.Done(venueObject);

		Drinks(recipes, dispenserList, availability, grillAssets);
		Stock(availability, runes, boosters, tools, grillAssets);
	}

	static void Customers(VenueList venues, CustomerMasterList masterList, OrderAvailabilityList availability)
	{
		GameObject walkers = Build.Object("Walkers");
		GameObject go = Build.Object("CustomerArea");
		CustomerArea area = go.AddComponent<CustomerArea>();
		// Walkers start off either side at x -12 and 12; the two drop points sit at x -3 and 3,
		// all at y 3.
		Build.Set(area, "leftStart", Build.Place(go, "LeftStart", -12f, 3f).transform);
		Build.Set(area, "rightStart", Build.Place(go, "RightStart", 12f, 3f).transform);
		Build.Set(area, "walkers", walkers.transform);
		area.dropPoints = new List<Transform> { Build.Place(go, "DropPoint1", -3f, 3f).transform, Build.Place(go, "DropPoint2", 3f, 3f).transform };
		area.customerPrefab = Prefabs.Get("Game/Customer");
		area.specialCustomerPrefab = Prefabs.Get("Game/Boss");

		CustomerGenerator generator = go.AddComponent<CustomerGenerator>();
		generator.list = Resources.Load<GuestList>("GuestList");
		Build.Set(generator, "venueList", venues);
		Build.Set(generator, "masterList", masterList);
		// The area and the recycler share one generator instance.
		area.customerGenerator = generator;

		CustomerSpineRecycler recycler = go.AddComponent<CustomerSpineRecycler>();
		Build.Set(recycler, "generator", generator);
		Build.Set(recycler, "recyclerRoot", Build.Child(go, "Figures").transform);
		area.spineRecycler = recycler;
		Build.Done(go);

		GameObject goblins = Build.Object("GoblinManager");
		GoblinManager goblinManager = goblins.AddComponent<GoblinManager>();
		goblinManager.availabilityList = availability;
		GameDayGoblins.Goblins(goblinManager);
		Build.Done(goblins);
	}

	static void Drinks(PotionMasterList recipes, DispenserList dispenserList, OrderAvailabilityList availability, GrillAssets grillAssets)
	{
		GameObject cupArea = Build.Place(null, "CupArea", 0f, -4f);
		// A 2 by 1 touch area spanning both cup slots at x -0.5 and 0.5.
		Touch(cupArea, 2f, 1f);
		CupArea tray = cupArea.AddComponent<CupArea>();
		Build.Set(tray, "dropArea", cupArea.AddComponent<DropArea>());
		Build.Set(tray, "cupPositions", new List<Transform> { Build.Place(cupArea, "Slot1", -0.5f, 0f).transform, Build.Place(cupArea, "Slot2", 0.5f, 0f).transform });
		Build.Set(tray, "symbolSprites", new[] { Build.Child(cupArea, "Symbol1").AddComponent<SpriteRenderer>(), Build.Child(cupArea, "Symbol2").AddComponent<SpriteRenderer>() });
		Build.Set(tray, "mixingCupList", Data<MixingCupList>("MixingCupList"));
		tray.cupPrefab = Prefabs.Get("Game/MixingCup");
		Build.Done(cupArea);

		GameObject work = Build.Place(null, "WorkArea", 2f, -1f);
		Touch(work, 2f, 1f);
		WorkArea workArea = work.AddComponent<WorkArea>();
		// Kept as workDrop because the dispenser manager fills into this drop area.
		DropArea workDrop = work.AddComponent<DropArea>();
		Build.Set(workArea, "dropArea", workDrop);
		Build.Set(workArea, "freePositions", new List<Transform> { Build.Place(work, "Spot1", -0.5f, 0f).transform, Build.Place(work, "Spot2", 0.5f, 0f).transform });
		Build.Done(work);

		GameObject managerObject = Build.Object("DispenserManager");
		DispenserManager manager = managerObject.AddComponent<DispenserManager>();
		Build.Set(manager, "dispenserList", dispenserList);
		Build.Set(manager, "availabilityList", availability);
		// Dispensers sit at x -2 and -4, left of the work area at x 2.
		Build.Set(manager, "dispensers", new[] { Dispenser("RedDispenser", -2f), Dispenser("YellowDispenser", -4f) });
		Build.Set(manager, "fillTarget", workDrop);

		GameObject bin = Build.Place(null, "TrashBin", 6f, -4f);
		Touch(bin, 1f, 1f);
		TrashBin trash = bin.AddComponent<TrashBin>();
		Build.Set(trash, "dropArea", bin.GetComponent<DropArea>());
		Build.Set(trash, "bouncer", bin.AddComponent<JellyBouncer>());
		Build.Set(trash, "grillAssets", grillAssets);
		Build.Done(bin);
	}

	/// <summary>A dispenser: it takes a mixing cup dropped on it, and a tap on it when empty refills it.</summary>
	static Dispenser Dispenser(string name, float x)
	{
		// Every dispenser sits at y -1, the work area's row.
		GameObject go = Build.Place(null, name, x, -1f);
		// A one unit square touch area centered on the dispenser.
		Touch(go, 1f, 1f);
		Dispenser dispenser = go.AddComponent<Dispenser>();
		Build.Set(dispenser, "dropArea", go.GetComponent<DropArea>());
		Build.Set(dispenser, "dragParent", Build.Child(go, "CupHolder").transform);
		dispenser.MaxCount = 1;
		dispenser.button = go.AddComponent<GenericButton>();

		GameObject refill = Build.Child(go, "Refiller");
		Refiller refiller = refill.AddComponent<Refiller>();
		refiller.textPrefab = Prefabs.Get("Game/RefillText");
		Build.Set(dispenser, "refiller", refiller);
		Build.Set(dispenser, "bouncer", Build.Child(go, "Bouncer").AddComponent<JellyBouncer>());
		GameObject stream = Build.Child(go, "FillPosition");
		stream.AddComponent<MeshRenderer>();
		Build.Set(dispenser, "fillPosition", stream);
		Build.Set(dispenser, "bubblesParticle", Build.Particles(go, "Bubbles"));
		Build.Done(go);
		return dispenser;
	}

	/// <summary>The parts that set up the venue's stock and furniture from the save.</summary>
	static void Stock(OrderAvailabilityList availability, RuneAssets runes, BoosterList boosters, ToolList toolList, GrillAssets grillAssets)
	{
		// Each stock manager below receives the same availability list.
		GameObject addOns = Build.Object("AddOnManager");
		AddOnManager addOnManager = addOns.AddComponent<AddOnManager>();
		Build.Set(addOnManager, "availabilityList", availability);
		GameDayStock.AddOnMakers(addOnManager);

		GameObject bags = Build.Object("BoosterManager");
		BoosterManager boosterManager = bags.AddComponent<BoosterManager>();
		Build.Set(boosterManager, "boosterList", boosters);
		Build.Set(boosterManager, "availabilityList", availability);
		Build.Set(boosterManager, "makers", GameDayStock.BoosterMakers());

		GameObject grillObject = Build.Place(null, "Grill", 5f, -1f);
		Grill grill = grillObject.AddComponent<Grill>();
		Build.Set(grill, "grillAsset", grillAssets);
		Build.Set(grill, "availabilityList", availability);
		Build.Set(grill, "makers", GameDayStock.SnackMakers(grillObject));
		Build.Done(grillObject);

		GameObject runeObject = Build.Object("RuneManager");
		RuneManager runeManager = runeObject.AddComponent<RuneManager>();
		Build.Set(runeManager, "runeAssets", runes);
		Build.Set(runeManager, "availabilityList", availability);
		Build.Set(runeManager, "runeSpawnerPrefab", Prefabs.Get("Game/RuneSpawner"));
		Build.Set(runeManager, "positions", GameDayStock.RuneSlots(runeObject));
		Build.Done(runeObject);

		// Placed at (6, 1) with its own bouncer; GameDayGoblins adds the scrolls.
		GameObject toolObject = Build.Place(null, "ToolManager", 6f, 1f);
		ToolManager tools = toolObject.AddComponent<ToolManager>();
		Build.Set(tools, "toolList", toolList);
		Build.Set(tools, "availabilityList", availability);
		Build.Set(tools, "bouncer", toolObject.AddComponent<JellyBouncer>());
		GameDayGoblins.Scrolls(tools, toolList);
		Build.Done(toolObject);

		GameObject counterObject = Build.Object("Counter");
		Build.Set(counterObject.AddComponent<Counter>(), "counterAssets", Data<CounterAssets>("CounterAssets"));
		Build.Done(counterObject);

		GameObject tables = Build.Object("Tables");
		Build.Set(tables.AddComponent<TableManager>(), "tableAssets", Data<TableAssets>("TableAssets"));
		Build.Done(tables);
	}
}
