/*
 * Runs one shop day at a time: after loading ends it resets a per-day DataTable, shows a pregame
 * frame, then the game frame, runs a scaled-time day timer, and once the game frame hides it
 * evaluates the day and shows an evaluation frame. Phases are chained through the frame manager's
 * callbacks, so each phase begins when the previous frame hides. During play, the generator
 * methods build drink, snack and booster orders from the serialized list assets and the player's
 * save data, and gameplay code reports sales, waste and customer results into dayData through the
 * stat methods. EvaluatePlayer turns those counters into satisfaction figures, emblems and coins,
 * writes them to the save data and saves. Tutorial events can pause the timer and limit which
 * touch categories are enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Bribedex;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using Lanretor.UI;
using Lanretor.Touch;


/// <summary>
/// Also acts as the frame manager's callback, set in Start, so frame show and hide notifications
/// drive the day's phases.
/// </summary>
public class GameManager : Singleton<GameManager>, IFrameDelegate, IFrameLoad {

  [SerializeField] private PotionMasterList       recipeList;
  [SerializeField] private DispenserList          dispenserList;
  [SerializeField] private AddOnList              addOnList;
  [SerializeField] private RuneAssets             runeAssets;
  [SerializeField] private CustomerMasterList     masterList;
  [SerializeField] private SnackList              snackList;
  [SerializeField] private BoosterList            boosterList;
  [SerializeField] private MiscellaneousList      miscList;
  [SerializeField] private VenueList              venueList;
  [SerializeField] private CupList                cupList;
  [SerializeField] private RuneAssets             runeList;
  [SerializeField] private ToolList               toolList;
  [SerializeField] private AchievementsList       achievementsList;
  [SerializeField] private LeaderboardsList       leaderboardsList;
  [SerializeField] private GoogleEventsList       googleEventsList;
  [SerializeField] private OrderAvailabilityList  availabilityList;
  [SerializeField] private UnlockList              unlocks;
  [SerializeField] private DailyTaskList          dailyTaskList;
  [SerializeField] private EventDropChanceList    eventDropChanceList;
  [SerializeField] private EventOrderList         eventOrderList;
  [SerializeField] private Canvas                 worldCanvas;
  [SerializeField] private Canvas                 gameCanvas;
  /// <summary>
  /// Set by the unlock check at the end of EvaluatePlayer. PlayNextDay reads it and clears it to
  /// choose between reloading the Game scene and resetting the day in place.
  /// </summary>
  private bool                          didUnlock;

  [SerializeField] private AudioSource            audioSource;
  [SerializeField] private AudioClip              dayStartAudio;
  [SerializeField] private AudioClip              dayEndAudio;
  [SerializeField] private AudioClip              countdownAudio;
  
  /// <summary>
  /// Makes the countdown clip play only once per day. InitializeGame clears it.
  /// </summary>
  private bool                          triggerCountdown;
  
  /// <summary>
  /// Time.time when InitializeGame ran. EvaluatePlayer subtracts it from the current time to record
  /// the day's length in DAY_TIME_KEY.
  /// </summary>
  private float                         dayStartTime;
  private string                        nextFrame;

  private GamePhase  _phase;
  /// <summary>
  /// Write-only property. Every assignment raises a GamePhaseEvent when an EventManager exists,
  /// even when the value is unchanged. FrameDidHide reads the backing field directly.
  /// </summary>
  private GamePhase phase {
    set {
      _phase = value;
      if(EventManager.Instance != null) {
        EventManager.Instance.TriggerEvent(new GamePhaseEvent(value));
      }
    }
  }

  public GameFrame           gameFramePrefab;
  public PregameFrame        pregameFramePrefab;
  public EvalFrame           evalFramePrefab;
  public EventBonusFrame     eventBonusFramePrefab;

  //Realtime values
  private float         runningTime;
  /// <summary>
  /// TimerRoutine counts runningTime up from 0 to maxTime. timeMult is set to 1 / maxTime, so the
  /// share of the day still left comes from a multiplication.
  /// </summary>
  private float         maxTime;
  private float         timeMult;
  private int           dayCount;

  /// <summary>
  /// Per-day key/value counters. ResetGame replaces the table, the stat methods fill it during
  /// play, and EvaluatePlayer and the pregame and evaluation frames read and extend it.
  /// </summary>
  private DataTable     dayData;
  public bool           hasTutorial;

  /// <summary>
  /// These bundle names are added by AssetsToLoad after the venue background and before the cup
  /// bundles.
  /// </summary>
  [SerializeField] private List<string> assetBundlesToLoad;

  /// <summary>
  /// Time scale captured when pausing, so PauseGame can restore it on resume.
  /// </summary>
  float lastSpeed;

//--------------
// Initialization
//--------------


  void Awake() {

    // Only the instance that the Singleton base reports runs Initialize, and any other copy
    // destroys its GameObject. When Instance is null, neither happens.
    if (GameManager.Instance != null) {
      if(GameManager.Instance == this) {
        Initialize();
      } else {
        GameObject.Destroy(gameObject);
      }
    }
  }
  public Canvas WorldCanvas {
    get { return worldCanvas; }
  }
  public Canvas GameCanvas {
    get { return gameCanvas; }
  }
  /// <summary>
  /// The phase is set to Invalid first, so a GAMEFRAME hide before any day has started is ignored
  /// by FrameDidHide. The exit listener is added once; WillLeaveScene removes the other four.
  /// </summary>
  private void Initialize() {
    phase = GamePhase.Invalid;

    EventManager.Instance.AddListenerOnce<ExitSceneEvent>(WillLeaveScene);
    EventManager.Instance.AddListener<LoadingFinishEnd>(OnFinishLoad);
    EventManager.Instance.AddListener<LoadingFinishStart>(OnFinishStart);
    EventManager.Instance.AddListener<TutorialActionEvent>(TutorialEventReceived);
    EventManager.Instance.AddListener<TutorialPhaseChange>(TutorialStateChangeEvent);
  }
  /// <summary>
  /// Setting Time.timeScale to zero also stalls TimerRoutine, which advances by Time.deltaTime, and
  /// timeTask is paused as well. A stored speed of zero or less, as after pausing twice in a row,
  /// is replaced by 1, so resuming always leaves a positive time scale.
  /// </summary>
  public void PauseGame(bool isPaused) {
    if(isPaused) {
      if (timeTask != null) {
        timeTask.Pause();
      }
      lastSpeed = Time.timeScale;
      Time.timeScale = 0f;
    } else {
      if (timeTask != null) {
        timeTask.Resume();
      }
      if (lastSpeed <= 0) lastSpeed = 1f;
      Time.timeScale = lastSpeed;
    }
  }
  public Fill FillForKey(short key) {
    Fill fill = recipeList.FillForKey(key);
    return fill;
  }
  public List<Texture> ColorTexturesForKey(short key) {
    return recipeList.TexturesForFillValue(key);
  }

  public ServingCup RandomCup(CupSize size) {
    return cupList.RandomCup(size);
  }
  /// <summary>
  /// Builds a cup for one drink order. The layer count is rolled first, then one fill is picked per
  /// layer, then the add-ons are attached.
  /// </summary>
  public CupData GenerateRandomCup(PreferenceString drinkPref, int components) {

    // Each flag starts true when its category (condiment, garnish, rune) is unavailable. The array
    // goes into every RandomFill call and is overwritten with the flags that call returns. Each
    // layer's result therefore feeds the next layer, and the flags from the last layer decide
    // which add-ons are attached.
    bool[] additionsRandomized = new bool[]{
      !addOnList.AreCondimentsAvailable(),
      !addOnList.AreGarnishesAvailable(),
      !runeList.AreRunesAvailable()
    };

    // With a layer cap of 3 and 4 components, a roll below 0.12 gives 3 layers, 0.12 up to 0.24
    // gives 2, and anything higher gives 1. With a cap of 2, the same 4 components give 2 layers
    // on a roll below 0.24. Any other cap keeps a single layer.
    int layers = 1;
    if (venueList.GetMaxCupLayers() == 2) {
      float chanceMade = Random.value;
      if (chanceMade < components * .06f) {
        layers = 2;
      }
    } else if (venueList.GetMaxCupLayers() == 3) {
      float chanceMade = Random.value;
      if (chanceMade < components * .03f) {
        layers = 3;
      } else if (chanceMade < components * .06f) {
        layers = 2;
      }
    }


    // The array's length, cast to CupSize, sets the cup size. Each entry is the essence count
    // requested for that layer.
    int[] essencesPerLayer = Balance.SequenceGenerator(components, layers, 3, true);

    CupData drinkData = new CupData((CupSize)essencesPerLayer.Length);
    for(int i = 0; i < essencesPerLayer.Length; i++) {
      FillExtended fillInfo = recipeList.RandomFill(essencesPerLayer[i], drinkPref.GetPreferenceList(), additionsRandomized);
      drinkData.AddFill(fillInfo.fill);

      additionsRandomized[0] = fillInfo.condiment;
      additionsRandomized[1] = fillInfo.garnish;
      additionsRandomized[2] = fillInfo.rune;
    }

    // A lookup that returns null is skipped rather than added.
    if (additionsRandomized[0]) {
      AddOnData condimentData = addOnList.RandomCondiment();
      if (condimentData != null) {
        drinkData.AddAddOn(condimentData);
      }
    }
    if (additionsRandomized[1]) {
      AddOnData garnishData = addOnList.RandomGarnish();
      if (garnishData != null) {
        drinkData.AddAddOn(garnishData);
      }
    }
    if (additionsRandomized[2]) {
      RuneDetail runeData = runeList.RandomRune();
      if (runeData != null) {
        drinkData.AddRune(runeData.RuneData());
      }
    }
    return drinkData;
  }

  /// <summary>
  /// Picks one preset at random and splits it on '|'. int.Parse throws FormatException on a
  /// non-numeric entry. The keys are then shuffled. If any fill is unavailable, the method calls
  /// itself to pick again, so any cup it returns holds only available fills.
  /// </summary>
  public CupData GenerateRandomEventCup(EventDrinkOrdersForVenue drinkOrderList) {

    string presetString = drinkOrderList.fillValues[UnityEngine.Random.Range(0, drinkOrderList.fillValues.Length)];
    string[] strValues = presetString.Split('|');
    int[] values = System.Array.ConvertAll(strValues, int.Parse);

    values = Balance.Shuffle(values);

    foreach (int fillType in values) {
      if(recipeList.IsFillAvailable((short)fillType) == false) {
        return GenerateRandomEventCup(drinkOrderList);
      }
    }

    // The cup size is the number of values in the preset, with one fill added per value in
    // shuffled order.
    CupData drinkData = new CupData((CupSize)values.Length);
    for (int i = 0; i < values.Length; i++) {
      drinkData.AddFill(recipeList.FillForKey((short)values[i]));
    }
    
    // A garnish is added with a 50% chance, and only when garnishes are available. This method
    // never adds condiments or runes.
    if (addOnList.AreGarnishesAvailable()) {
      if(UnityEngine.Random.value < 0.5f) {
        AddOnData garnishData = addOnList.RandomGarnish();
        if (garnishData != null) {
          drinkData.AddAddOn(garnishData);
        }
      }
    }
    return drinkData;
  }

  /// <summary>
  /// Layer count, essence total and add-on budget all come from the venue's boss order.
  /// </summary>
  public CupData GenerateRandomSpecialCup(PreferenceString drinkPref) {
    int layers = venueList.GetBossOrder().layers;
    int potions = venueList.GetBossOrder().maxEssences;
    int addOns = venueList.GetBossOrder().maxAddOns;
    bool addCondiment = false;
    bool addGarnish = false;
    bool addRune = false;

    // The add-on budget is spent in a fixed order: condiment, then garnish, then rune, each only
    // if that category is available. With maxAddOns 2 and all three available, the cup gets a
    // condiment and a garnish but no rune.
    if (addOns > 0 && addOnList.AreCondimentsAvailable()) {
      addCondiment = true;
      addOns--;
    }
    if (addOns > 0 && addOnList.AreGarnishesAvailable()) {
      addGarnish = true;
      addOns--;
    }
    if (addOns > 0 && runeList.AreRunesAvailable()) {
      addRune = true;
      addOns--;
    }

    int[] essencesPerLayer = Balance.SequenceGenerator(potions, layers, 3);

    CupData drinkData = new CupData((CupSize)essencesPerLayer.Length);
    for (int i = 0; i < essencesPerLayer.Length; i++) {
      // Every layer is requested with all three flags true, and the returned add-on flags are
      // ignored. Add-ons come only from the budget above.
      Fill newFill = recipeList.RandomFill(essencesPerLayer[i], drinkPref.GetPreferenceList(), new bool[] { true, true, true }).fill;
      drinkData.AddFill(newFill);
    }

    if (addCondiment) {
      AddOnData condimentData = addOnList.RandomCondiment();
      if (condimentData != null) {
        drinkData.AddAddOn(condimentData);
      }
    }
    if (addGarnish) {
      AddOnData garnishData = addOnList.RandomGarnish();
      if (garnishData != null) {
        drinkData.AddAddOn(garnishData);
      }
    }
    if (addRune) {
      RuneDetail runeData = runeList.RandomRune();
      if (runeData != null) {
        drinkData.AddRune(runeData.RuneData());
      }
    }
    return drinkData;
  }

  /// <summary>
  /// The price uses the player's saved level for the snack's price upgrade key. With 2 components,
  /// one add-on is chosen by a coin flip; Random.Range with int bounds returns 0 or 1. With 3
  /// components, both add-ons are added; any other count adds none.
  /// </summary>
  public SnackData GenerateRandomSnack(int components) {
    bool addCondiment = false;
    bool addGarnish = false;
    SnackDetail details = snackList.RandomSnackDetail();
    int priceUpgradeLevel = PlayerSaveData.Instance.LevelForKey(details.priceUpgradeKey);

    SnackData data = new SnackData(details.key, details.GetPriceForLevel(priceUpgradeLevel), details.GetPatienceRefill());
    if (components == 2) {
      if (Random.Range(0, 2) == 0) {
        addCondiment = true;
      } else {
        addGarnish = true;
      }
    } else if (components == 3) {
      addCondiment = true;
      addGarnish = true;
    }
    if (addCondiment) {
      AddOnData condimentData = addOnList.RandomSnackCondiment();
      if (condimentData != null) {
        data.AddAddOn(condimentData);
      }
    }
    if (addGarnish) {
      AddOnData garnishData = addOnList.RandomSnackGarnish();
      if (garnishData != null) {
        data.AddAddOn(garnishData);
      }
    }
    return data;
  }

  /// <summary>
  /// Returns the smaller of the venue's fill cap and the upgrade cap. The upgrade cap is 2 only
  /// when TWO_LAYER_POTION_UNLOCK is exactly 1. A venue cap of 3 yields 2 with that unlock and 1
  /// without it.
  /// </summary>
  private int CheckUnlockedLayerCount() {
    int venueCount = availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).maxFillOnCup;
    int upgradedCount = 1;
    if (PlayerSaveData.Instance.LevelForKey("TWO_LAYER_POTION_UNLOCK") == 1) {
      upgradedCount = 2;
    }
    return Mathf.Min(venueCount, upgradedCount);
  }

  /// <summary>
  /// These pass straight through to the list assets, which hold the availability state; nothing is
  /// cached here.
  /// </summary>
  public void SetAvailableFills(List<short> available) { recipeList.SetAvailableFills(available); }
  public List<short> GetAvailableFills() { return recipeList.GetAvailableFills(); }
  public void SetAvailableAddOns(List<string> available) { addOnList.SetAvailableAddOns(available); }
  public void SetAvailableRunes(List<string> available) { runeList.SetAvailableRunes(available); }
  public void SetAvailableBoosters(List<string> available) { boosterList.SetAvailableBoosters(available); }
  public void SetAvailableSnacks(List<string> available) { snackList.SetAvailableSnacks(available); }

//--------------
// Customer Orders
//--------------
  private static int MaxFillForCupSize(CupSize size) {
    // Small maps to 1, Medium to 2 and Large to 3; any other value returns 0.
    switch(size) {
      case CupSize.Small:
        return 1;
      case CupSize.Medium:
        return 2;
      case CupSize.Large:
        return 3;
    }
    return 0;
  }

  public AddOnDetail AddOnDetailForKey(string key) {
    return addOnList.AddOnDetailForKey(key);
  }
  public AddOnDetail AddOnDetailForKey(string key, AddOnLevels levels) {
    return addOnList.AddOnDetailForKey(key, levels);
  }
  public BoosterDetail BoosterDetailForKey(string key) {
    return boosterList.BoosterDetailForKey(key);
  }
  public ToolDetail ToolDetailForKey(string key) {
    return toolList.ToolDetailForKey(key);
  }

  public CustomerData GetCustomerData(CustomerKey key) {
    return masterList.CustomerDataWithKey(key);
  }
  public List<OrderData> GenerateOrderList(PreferenceString drinkPref) {
    List<OrderData> orders = new List<OrderData>();
    int ordersPerCustomer = venueList.GetOrdersPerCustomer();
    int minComponents = venueList.GetMinComponents();
    int maxComponents = venueList.GetMaxComponents();
    int totalComponents = 0;
    int numDrinks = 0; // used to ensure that customer snack orders don't exceed 2 regardless of venue minimums
    // The loop stops early once the running total reaches the venue maximum. For example, with a
    // maximum of 5, an order of 3 followed by a rolled 3 clamped to 2 reaches 5, and the next pass
    // breaks.
    for (int i = 0; i < ordersPerCustomer; i++) {
      if(totalComponents == maxComponents) {
        ordersPerCustomer = i;
        break;
      }
      bool willOrderDrink = venueList.IsDrinkOrder();
      // While snacks are locked, every order is a drink. Otherwise, once two drinks have been
      // generated, every further order is a snack.
      if (snackList.AreSnacksLocked()) {
        willOrderDrink = true;
      } else if (numDrinks >= 2){
        willOrderDrink = false; // used to ensure that customer snack orders don't exceed 2 regardless of venue minimums
      }
      int componentsInOrder = 0;
      if(willOrderDrink) {
        componentsInOrder = venueList.GetComponentsPerOrder();
      } else {
        componentsInOrder = venueList.GetSnackComponentsPerOrder();
      }

      // Clamping keeps the total at or below maxComponents, so an order can get fewer components
      // than the venue rolled.
      componentsInOrder = Mathf.Min(componentsInOrder, maxComponents - totalComponents);
      totalComponents += componentsInOrder;

      if (willOrderDrink) {
        numDrinks++;
        orders.Add(GenerateDrinkOrder(drinkPref, componentsInOrder));
      } else {
        orders.Add(GenerateSnackOrder(componentsInOrder));
      }
    }
    // A booster order is appended with a 20% chance when boosters are available. It falls outside
    // the component budget.
    if (boosterList.AreBoostersAvailable() && Random.Range(0.0f, 1.0f) < 0.2f) {
      orders.Add(GenerateBoosterOrder());
    }
    return orders;
  }

  /// <summary>
  /// Generates a list of event orders
  /// </summary>
  /// <returns>A list of orders to the CustomerManager</returns>
  public List<OrderData> GenerateEventOrderList() {
    List<OrderData> orders = new List<OrderData>();
    int ordersPerCustomer = 2; // Number of orders the event customer must receive

    for (int i = 0; i < ordersPerCustomer; i++) {

      orders.Add(GenerateEventDrinkOrder());
    }
    return orders;
  }

  /// <summary>
  /// Translates test order string format
  /// </summary>
  /// <returns>OrderData object of the test order</returns>
  public OrderData OrdersFromPresetString(string presetString) {
    // Fields are separated by '|', and the first field is a type flag. Flag 0 is followed by a cup
    // size cast directly to CupSize, comma-separated fill keys, comma-separated add-on keys and
    // comma-separated rune keys; the last two may be empty but must be present. Flag 1 takes a
    // snack index, flag 2 a booster key, and flag 3 builds an EvilEyeFlag order. Any other flag
    // returns null.
    string[] elements = presetString.Split('|');
    int index = 0;
    int orderFlag = 0;
    // A flag that fails to parse becomes 0 and is read as a drink order. A field missing from the
    // string makes the array index throw IndexOutOfRangeException.
    int.TryParse(elements[index++], out orderFlag);
    if (orderFlag == 0) {
      int cupSize;
      int.TryParse(elements[index++], out cupSize);
      CupData drinkData = new CupData((CupSize)cupSize);
      string fillString = elements[index++];
      string[] fills = fillString.Split(',');
      for (int i = 0; i < fills.Length; i++) {
        short type;
        short.TryParse(fills[i], out type);
        Fill newFill = recipeList.FillForKey(type);
        drinkData.AddFill(newFill);
      }
      string condimentString = elements[index++];
      if (condimentString.Length > 0) {
        string[] condiments = condimentString.Split(',');
        for (int i = 0; i < condiments.Length; i++) {
          string condimentKey = condiments[i];
          AddOnData condimentData = addOnList.AddOnDataForKey(condimentKey);
          drinkData.AddAddOn(condimentData);
        }
      }
      string runeString = elements[index++];
      if (runeString.Length > 0) {
        string[] runes = runeString.Split(',');
        for (int i = 0; i < runes.Length; i++) {
          string runeKey = runes[i];
          RuneData runeData = runeAssets.RuneDataForKey(runeKey);
          // Rune keys whose lookup returns null are left out of the cup.
          if (runeData != null) {
            drinkData.AddRune(runeData);
          }
        }
      }
      // The serving cup is picked at random for the parsed size, so the same string can give
      // different cups.
      CupDetail cupDetail = cupList.RandomCupDetail(drinkData.cupSize);
      return new DrinkOrderData(drinkData, cupDetail);
    } else if (orderFlag == 1) {
      int typeIndex;
      int.TryParse(elements[index++], out typeIndex);
      SnackDetail snackDetail = snackList.SnackDetailForIndex(typeIndex);
      // The price follows the player's saved upgrade level, as in GenerateRandomSnack.
      int priceUpgradeLevel = PlayerSaveData.Instance.LevelForKey(snackDetail.priceUpgradeKey);
      return new SnackOrderData(snackDetail.Data(priceUpgradeLevel), snackDetail);
    } else if (orderFlag == 2) {
      string type = elements[index++];
      BoosterDetail boosterDetail = boosterList.BoosterDetailForKey(type);
      BoosterData boosterData = boosterDetail.BoosterData();
      return new BoosterOrderData(boosterData, boosterDetail);
    } else if (orderFlag == 3) {
      OrderData orderData = new OrderData();
      orderData.Type = OrderType.EvilEyeFlag;
      return orderData;
    }
    return null;
  }

  private DrinkOrderData GenerateDrinkOrder(PreferenceString drinkPref, int components) {
    CupData drinkData = GenerateRandomCup(drinkPref, components);
    CupDetail cupDetail = cupList.RandomCupDetail(drinkData.cupSize);
    return new DrinkOrderData(drinkData, cupDetail);
  }

  private DrinkOrderData GenerateEventDrinkOrder() {
    CupData drinkData = GenerateRandomEventCup(eventOrderList.GetOrdersForVenue(PlayerSaveData.Instance.GetCurrentVenue()));
    CupDetail cupDetail = cupList.RandomCupDetail(drinkData.cupSize);
    return new DrinkOrderData(drinkData, cupDetail);
  }

  public SnackOrderData GenerateSnackOrder(int components) {
    SnackData data = GenerateRandomSnack(components);
    SnackDetail detail = snackList.SnackDetailForKey(data.key);
    return new SnackOrderData(data, detail);
  }

  public BoosterOrderData GenerateBoosterOrder() {
    BoosterDetail gemData = boosterList.RandomBooster();
    return new BoosterOrderData(gemData.BoosterData(), gemData);
  }

  /// <summary>
  /// Generates as many special drinks and snacks as the venue's boss order lists. Snack component
  /// counts come from Balance.WeightedRandomizer, and GenerateRandomSnack adds add-ons only for
  /// counts of 2 or 3.
  /// </summary>
  public List<OrderData> GenerateSpecialOrderList(PreferenceString drinkPref) {
    List<OrderData> orders = new List<OrderData>();
    for (int i = 0; i < venueList.GetBossOrder().potions; i++) {
      orders.Add(GenerateSpecialDrinkOrder(drinkPref));
    }
    for (int i = 0; i < venueList.GetBossOrder().snacks; i++) {
      orders.Add(GenerateSnackOrder(Balance.WeightedRandomizer(new int[] { 0, 5, 3, 2 })));
    }
    return orders;
  }

  private DrinkOrderData GenerateSpecialDrinkOrder(PreferenceString drinkPref) {
    CupData drinkData = GenerateRandomSpecialCup(drinkPref);
    CupDetail cupDetail = cupList.RandomCupDetail(drinkData.cupSize);
    return new DrinkOrderData(drinkData, cupDetail);
  }

  //asset needed
  public List<string> AssetsToLoad() {
    // The current venue's background bundle comes first, then assetBundlesToLoad, then the cup
    // list's bundles. Duplicates are not removed.
    List<string> assets = new List<string>();

    VenueData venueData = GetVenueForIndex(PlayerSaveData.Instance.GetCurrentVenue());
		assets.Add(venueData.background.assetBundleName);

		foreach (string assetKey in assetBundlesToLoad) {
			assets.Add(assetKey);
		}

    List<string> cupAssets = cupList.AssetsToLoad();
    if (cupAssets.Count > 0) {
      foreach (string assetKey in cupAssets) {
        assets.Add(assetKey);
      }
    }

    return assets;
  }
  public int GetMixingCupCountForLevel(int level) {
    return miscList.GetMixingCupsForLevel(level);
  }
  public float GetCleaningTimeForLevel(int level) {
    return miscList.GetCleaningTimeForLevel(level);
  }
  public float GetTableTipIncreaseForLevel(int level) {
    return miscList.GetTableTipIncreaseForLevel(level);
  }
  public float GetCounterPatienceIncreaseForLevel(int level) {
    return miscList.GetCounterPatienceIncreaseForLevel(level);
  }
  public float GetBaseDayDuration() {
    return miscList.GetBaseDayDuration();
  }
  public float GetCurrentDayDuration() {
    return miscList.GetCurrentDayDuration();
  }
  public float GetCurrentPatienceBonus() {
    return miscList.GetCurrentPatienceBonus();
  }
  public float GetCurrentTipBonus() {
    return miscList.GetCurrentTipBonus();
  }
  public float GetGrillCookReduction(int level) {
    return miscList.GetCookingTimeReductionForLevel(level);
  }

  public SnackDetail SnackDetailForKey(string key) {
    return snackList.SnackDetailForKey(key);
  }
  public VenueData GetVenueForIndex(int index) {
    return venueList.GetVenueForIndex(index);
  }
  public VenueData[] GetVenueList() {
    return venueList.GetVenueList();
  }
  public string GetRandomCustomerForCurrentVenue(bool special) {
    int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
    return venueList.GetRandomCustomerForVenue(venueIndex, special);
  }
  public int GetBonusPerEmblem() {
    int venueIndex = PlayerSaveData.Instance.GetCurrentVenue();
    return venueList.GetVenueForIndex(venueIndex).emblemBonus;
	}
  /// <summary>
  /// The venue's arrival rate minus the reduction that miscList reports for the player's current
  /// upgrades.
  /// </summary>
  public float GetArrivalRate() {
		return venueList.GetArrivalRate() - miscList.GetCurrentArrivalRateReduction();
	}
  public float GetAverageArrivalRate() {
    return venueList.GetAverageArrivalRate();
  }
  public int GetCustomersPerArrival() {
    return venueList.GetCustomersPerArrival();
  }
  public int GetAddOnZOrder(string key) {
    return cupList.GetAddOnZOrder(key);
  }

  public float GetSunScrollEffect() {
    // FindObjectOfType searches the scene on every call. Without a ToolManager in the scene it
    // returns null, and the call on the next line throws NullReferenceException.
    ToolManager toolManager = (ToolManager)GameObject.FindObjectOfType(typeof(ToolManager));
    return toolManager.GetSunScrollEffect();
  }

  public bool GetGoblinScrollEffect() {
    ToolManager toolManager = (ToolManager)GameObject.FindObjectOfType(typeof(ToolManager));
    return toolManager.GetGoblinScrollEffect();
  }

  /**Goblin Manager methods**/
  public GoblinManager GetGoblinManager() {
    return (GoblinManager)GameObject.FindObjectOfType(typeof(GoblinManager));
  }

  /// <summary>
  /// Touch stays off while the pregame frame is up; StartGame turns it back on. When this frame
  /// hides, FrameDidHide starts the intro.
  /// </summary>
  private void StartPregame() {
    TouchManager.SetTouchEnabled(false);
    Frame pregameFrame = Instantiate(pregameFramePrefab).GetComponent<Frame>();
    PPFrameManager.Instance.Show(pregameFrame, true);

    audioSource.clip = dayStartAudio;
    AudioManager.PlaySFX(audioSource);
  }

  private void StartIntro() {
    phase = GamePhase.Intro;
    StartCoroutine(IntroRoutine());
  }
  /// <summary>
  /// Restarts the music that OnFinishStart stopped and shows the game frame. It then waits one
  /// second of scaled time before starting the day, so a zero time scale holds it here.
  /// </summary>
  private IEnumerator IntroRoutine() {
    Singleton<BGMPlayer>.Instance.bgmSource.Play();

    Frame gameFrame = Instantiate(gameFramePrefab).GetComponent<Frame>();
    PPFrameManager.Instance.Show(gameFrame, true);

    yield return new WaitForSeconds(1.0f);
    StartGame();
  }

  /// <summary>
  /// timeMult is 1 / maxTime. With a 120-second day and 30 seconds gone, UpdateTimeDisplay reports
  /// (120 - 30) / 120 = 0.75.
  /// </summary>
  private void InitializeGame() {
    maxTime = GetCurrentDayDuration();
    timeMult = 1.0f / maxTime;

    runningTime = 0;
    triggerCountdown = false;
    dayStartTime = Time.time;
    dayCount++;
    UpdateCoinDisplay();
    UpdateTimeDisplay();
  }

  Task timeTask;
  bool timeActive;
  public void StartGame() {

    InitializeGame();
    
    // The task is created without starting. It exists before LoadCurrentDay so that StopTime,
    // reached from a PauseTimeAction tutorial event, has a task to pause. timeActive is checked
    // again afterwards, so the timer starts only if no such call has cleared it.
    timeTask = new Task(this, TimerRoutine(), false);
    timeActive = true;
    
    TouchManager.SetTouchEnabled(true);

    Singleton<TutorialManager>.Instance.LoadCurrentDay();
    if (timeActive) {
      timeTask.StartOrResume();
    }

    phase = GamePhase.Game;
  }

  /// <summary>
  /// Advances by Time.deltaTime, so it stands still while the time scale is zero. The countdown
  /// clip plays once, when ten seconds or fewer remain; a day shorter than ten seconds plays it on
  /// the first frame. A TimeRoutineEvent is raised when the loop ends.
  /// </summary>
  private IEnumerator TimerRoutine() {
    while (runningTime < maxTime) {
      runningTime += Time.deltaTime;
      UpdateTimeDisplay();
      if (runningTime >= (maxTime - 10) && !triggerCountdown) {
        audioSource.clip = countdownAudio;
        AudioManager.PlaySFX(audioSource);
        triggerCountdown = true;
      }
      yield return null;
    }
		if (EventManager.Instance != null) {
			EventManager.Instance.TriggerEvent(new TimeRoutineEvent());
		}
  }

	/// <summary>
	/// Setting runningTime to maxTime makes TimerRoutine leave its loop on its next step and raise
	/// TimeRoutineEvent, so an early end follows the same path as a timeout.
	/// </summary>
	public void ForceEndDay() {
		runningTime = maxTime;
	}

  public void PlayDayEndAudio() {
    StartCoroutine(FadeOutBGM(0.5f));
  }

  /// <summary>
  /// When the current frame is the game frame, hiding it leads FrameDidHide to start either the
  /// event bonus or the post-game.
  /// </summary>
  public void StartOutro() {
    phase = GamePhase.Outro;
    PPFrameManager.Instance.HideCurrent(true);
    TouchManager.SetTouchEnabled(false);
  }

  private IEnumerator OutroWaitRoutine() {
    yield return new WaitForSeconds(5);
  }

  public void StartEventBonus() {
    phase = GamePhase.EventBonus;
    Frame eventBonusFrame = Instantiate(eventBonusFramePrefab).GetComponent<Frame>();
    PPFrameManager.Instance.Show(eventBonusFrame, true);
    EventBonusFrame eventBonusFrameScript = eventBonusFrame.GetComponent<EventBonusFrame>();
    // Passes the day's earned drop count. FrameDidHide starts this phase only when that count is
    // above 2.
    eventBonusFrameScript.SetDrops(dayData.IntForKey("CHRISTMAS_GIFT_EARNED_KEY"));
  }

  public void StartPostGame() {
    Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DAY_DID_END"));
    phase = GamePhase.Postgame;
    StartCoroutine(PostGameRoutine(0.5f));
	}

  /// <summary>
  /// EvaluatePlayer runs before the eval frame is created, so FrameWillShow hands the frame a
  /// dayData that already holds the day's totals.
  /// </summary>
  public IEnumerator PostGameRoutine(float waitTime) {
    yield return new WaitForSeconds(waitTime);
    EvaluatePlayer();
    Frame evalFrame = Instantiate(evalFramePrefab).GetComponent<Frame>();
    PPFrameManager.Instance.Show(evalFrame, true);

    Singleton<TutorialManager>.Instance.LoadEndDay();
  }

  /// <summary>
  /// Lowers the volume by deltaTime / duration each frame, so a volume of 1 reaches 0 in about
  /// duration seconds. The volume is then reset to the music setting and the day-end clip plays.
  /// </summary>
  public IEnumerator FadeOutBGM(float duration) {
    while (Singleton<BGMPlayer>.Instance.bgmSource.volume > 0.0f) {
      Singleton<BGMPlayer>.Instance.bgmSource.volume -= Time.deltaTime / duration;
      yield return null;
    }
    Singleton<BGMPlayer>.Instance.bgmSource.Stop();
    Singleton<BGMPlayer>.Instance.bgmSource.volume = AudioManager.musicVolume;
    audioSource.clip = dayEndAudio;
    AudioManager.PlaySFX(audioSource);
  }

  private void EvaluatePlayer() {

    // The venue index comes from VENUE_ACTIVE and is used to build every per-venue save key below.
    int currentVenue = PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE");
    IncreaseDaysPlayedForCurrentVenue();

    int customersHappy = dayData.IntForKey("CUSTOMERS_HAPPY_KEY");
    int customersAngry = dayData.IntForKey("CUSTOMERS_ANGRY_KEY");
    int customersMissed = dayData.IntForKey("CUSTOMERS_MISSED_KEY");
    int customersServed = customersHappy + customersAngry;
    int drinksServed = dayData.IntForKey("DRINKS_SERVED_KEY");
    int snacksServed = dayData.IntForKey("SNACKS_SERVED_KEY");
    int drinksWasted = dayData.IntForKey("DRINKS_WASTED_KEY");
    int snacksWasted = dayData.IntForKey("SNACKS_WASTED_KEY");
    int goodsServed = drinksServed + snacksServed;
    int goodsWasted = drinksWasted + snacksWasted;
    
    float combinedSatisfaction = dayData.FloatForKey("CUSTOMERS_SATISFACTION_KEY");
    // Summed satisfaction divided by happy plus angry customers; missed customers are not counted.
    // With no customers served the average is 0, which avoids a division by zero.
    float averageSatisfaction = customersServed > 0 ? combinedSatisfaction / (float)customersServed : 0.0f;
    dayData.SetFloatForKey("SATISFACTION_ON_DAY", averageSatisfaction);

    float customerSatisfaction;
    if (customersHappy + customersAngry == 0) {
      customerSatisfaction = 0.0f;
    }
    else {
      customerSatisfaction = ((float)customersHappy) / ((float)(customersHappy + customersAngry));
    }

    float productSatisfaction;
    if (goodsServed + goodsWasted == 0) {
      productSatisfaction = 0.0f;
    }
    else {
      productSatisfaction = ((float)goodsServed) / ((float)(goodsServed + goodsWasted));
    }

    // Mastery is the mean of the happy share of customers and the served share of goods. For
    // example, 8 happy and 2 angry give 0.8, and 9 goods served with 1 wasted give 0.9, so mastery
    // is 0.85.
    float levelMastery = (customerSatisfaction + productSatisfaction) / 2.0f;

    dayData.SetIntForKey("GOODS_SOLD", goodsServed);
    dayData.SetIntForKey("GOODS_WASTED", goodsWasted);
    dayData.SetFloatForKey("LEVEL_MASTERY", levelMastery);

    // There are three emblem checks. Each adds the venue's emblemBonus to BONUS_KEY, adds one
    // emblem and sets its DAILY_TASK flag. The checks are: happy customers reaching
    // TARGET_CUSTOMERS; every happy customer having tipped with no angry customers; and no waste
    // with goods sold above half the customers.
    dayData.SetIntForKey("EMBLEMS_EARNED_KEY", 0);
    if (dayData.IntForKey("CUSTOMERS_HAPPY_KEY") >= dayData.IntForKey("TARGET_CUSTOMERS")) {   //Number Served
      dayData.AddFloatForKey("BONUS_KEY", venueList.GetCurrentVenue().emblemBonus);
      dayData.SetIntForKey("DAILY_TASK_1", 1);
      dayData.AddIntForKey("EMBLEMS_EARNED_KEY", 1);
    }
    if (dayData.IntForKey("CUSTOMERS_LEFT_TIP_KEY") == dayData.IntForKey("CUSTOMERS_HAPPY_KEY") && dayData.IntForKey("CUSTOMERS_ANGRY_KEY") == 0) {   //Satisfaction
      dayData.AddFloatForKey("BONUS_KEY", venueList.GetCurrentVenue().emblemBonus);
      dayData.SetIntForKey("DAILY_TASK_2", 1);
      dayData.AddIntForKey("EMBLEMS_EARNED_KEY", 1);
    }
    // The half uses integer division. With 7 customers it is 3, so at least 4 goods must be sold.
    if (dayData.IntForKey("GOODS_WASTED") == 0 && dayData.IntForKey("GOODS_SOLD") > (dayData.IntForKey("CUSTOMERS_HAPPY_KEY") + dayData.IntForKey("CUSTOMERS_ANGRY_KEY")) / 2) {    //Wasted
      dayData.AddFloatForKey("BONUS_KEY", venueList.GetCurrentVenue().emblemBonus);
      dayData.SetIntForKey("DAILY_TASK_3", 1);
      dayData.AddIntForKey("EMBLEMS_EARNED_KEY", 1);
    }

    float earnings = dayData.FloatForKey("EARNINGS_KEY");
    float tips = dayData.FloatForKey("TIPS_KEY");
    float bonus = dayData.FloatForKey("BONUS_KEY");

    dayData.SetIntForKey("TIPS_KEY_INT", (int)dayData.FloatForKey("TIPS_KEY"));

    // While the venue has boosts left, the boost equals earnings plus tips plus bonus, floored at
    // 0. This doubles a positive day total and uses up one boost.
    float boost = 0;
    if (PlayerSaveData.Instance.LevelForKey("VENUE" + currentVenue + "_BOOSTS_LEFT") > 0) {
      boost = earnings + tips + bonus;
      if (boost < 0) boost = 0;
      dayData.SetFloatForKey("BOOST_KEY", boost);
      PlayerSaveData.Instance.IncrementKey("VENUE" + currentVenue + "_BOOSTS_LEFT", -1);
    }

    float totalEarnings = earnings + tips + bonus + boost;
    dayData.SetIntForKey("TOTAL_EARNINGS", (int)totalEarnings);
    // PREV_BALANCE_KEY is read before EarnCoins and BALANCE_KEY after it, so the table holds the
    // balance on both sides of the payout.
    dayData.AddFloatForKey("PREV_BALANCE_KEY", PlayerSaveData.Instance.CurrentCoins);

    PlayerSaveData.Instance.SetFloatValue("PREVIOUS_DAY_COINS", PlayerSaveData.Instance.CurrentCoins);
    PlayerSaveData.Instance.SetKeyValue("ANIMATE_PREVIOUS_DAY_COINS", 1);

    PlayerSaveData.Instance.EarnCoins(totalEarnings);

    dayData.AddFloatForKey("BALANCE_KEY", PlayerSaveData.Instance.CurrentCoins);

    PlayerSaveData.Instance.SetFloatValue("PREVIOUS_DAY_GIFTS", PlayerSaveData.Instance.CurrentChristmasGifts);

    int christmasGiftsEarned = dayData.IntForKey("CHRISTMAS_GIFT_EARNED_KEY");
    PlayerSaveData.Instance.EarnChristmasGifts(christmasGiftsEarned);
    // Each evaluated day re-rolls the venue where the next event drop is found.
    GenerateNewSpecialDropLocation();

    dayData.SetIntForKey("DAY_COMPLETE_KEY", 1);
    dayData.SetIntForKey("DAY_COMPLETE_KEY_VENUE" + currentVenue, 1);

    float dayTime = Time.time - dayStartTime;
    dayData.AddFloatForKey("DAY_TIME_KEY", dayTime);

    //Increment daily earnings and satisfaction
    PlayerSaveData.Instance.IncrementKey("VENUE" + currentVenue + "_CUSTOMERS", customersServed);
    PlayerSaveData.Instance.IncrementKey("VENUE" + currentVenue + "_EARNINGS", (int)totalEarnings);
    // The average satisfaction is truncated to an int before it is added, so 2.9 adds 2.
    PlayerSaveData.Instance.IncrementKey("VENUE" + currentVenue + "_SATISFACTION", (int)averageSatisfaction);

    PlayerSaveData.Instance.AppendUpgradeString("STATS_DAILY_COINS", totalEarnings + string.Empty);
    PlayerSaveData.Instance.AppendUpgradeString("STATS_DAILY_CUSTOMERS", customersHappy + string.Empty);
    PlayerSaveData.Instance.AppendUpgradeString("STATS_DAILY_GOODS", goodsServed + string.Empty);

    PlayerSaveData.Instance.AppendUpgradeString("VENUE" + currentVenue + "_STATS_DAILY_COINS", totalEarnings + string.Empty);
    PlayerSaveData.Instance.AppendUpgradeString("VENUE" + currentVenue + "_STATS_DAILY_CUSTOMERS", customersHappy + string.Empty);
    PlayerSaveData.Instance.AppendUpgradeString("VENUE" + currentVenue + "_STATS_DAILY_GOODS", goodsServed + string.Empty);

    StatsTracker.AddToStats(dayData);
    StatsTracker.TrackVenueGoals(dayData, venueList.GetCurrentVenue().venueGoals);

    if (PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_KEY") != string.Empty) {
      StatsTracker.TrackDailyGoals(dayData, dailyTaskList.GetDailyTaskForKey(PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_KEY")));
    }

    StatsTracker.ReportAchievements(achievementsList.GetAchievementsList());
    StatsTracker.ReportLeaderboards(leaderboardsList.GetLeaderboardForIndex(currentVenue), dayData.IntForKey("TOTAL_EARNINGS"));
    StatsTracker.ReportEvents(googleEventsList.GetEventsList(), dayData);

    // The unlock check runs after all stats are recorded. Its result decides in PlayNextDay
    // whether the scene reloads.
    didUnlock = unlocks.CheckUnlocks();

    // The dispenser, add-on and booster managers must exist in the scene. Their state is saved
    // before the player data is saved.
    DispenserManager dispenserManager = (DispenserManager)GameObject.FindObjectOfType(typeof(DispenserManager));
    dispenserManager.SaveFills();

    AddOnManager addonManager = (AddOnManager)GameObject.FindObjectOfType(typeof(AddOnManager));
    addonManager.SaveAddons();

    BoosterManager boosterManager = (BoosterManager)GameObject.FindObjectOfType(typeof(BoosterManager));
    boosterManager.SaveBoosters();

    PlayerManager.Instance.Save();

    PlayerManager.Instance.SaveSessionData();

  }

  /// <summary>
  /// Adds one to VENUE&lt;n&gt;_DAYS, where n comes from VENUE_ACTIVE.
  /// </summary>
  public void IncreaseDaysPlayedForCurrentVenue() {
    string venue = "VENUE" + PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE") + "_DAYS";
    PlayerSaveData.Instance.IncrementKey(venue);
  }

//----------------------
// IFRAMEDELEGATE METHODS
//----------------------

  public void FrameDidFocus(Frame frame) { }

  public void FrameDidUnfocus(Frame frame) { }

  public void FrameDidShow(Frame frame) { }

  /// <summary>
  /// A GAMEFRAME hide while the phase is still Invalid is ignored. With more than 2 event drops
  /// earned, the event bonus frame comes first and its own hide starts the post-game; otherwise the
  /// post-game starts directly. A PREGAMEFRAME hide starts the intro.
  /// </summary>
  public void FrameDidHide(Frame frame) {
    if (frame.Identifier == "GAMEFRAME") {
      if (_phase != GamePhase.Invalid) {
        if(dayData.IntForKey("CHRISTMAS_GIFT_EARNED_KEY") > 2) {
          StartEventBonus();
        } else {
          StartPostGame();
        }
      }
    } else if (frame.Identifier == "EVENTBONUSFRAME") {
      StartPostGame();
    } else if (frame.Identifier == "PREGAMEFRAME") {
      StartIntro();
    }
  }

  /// <summary>
  /// The casts assume a frame with these identifiers is of the matching type. Both frames receive
  /// the current day's table before they show.
  /// </summary>
  public void FrameWillShow(Frame frame) {

    if (frame.Identifier == "EVALFRAME") {
      EvalFrame evalFrame = (EvalFrame)frame;
      evalFrame.SetData(dayData);
    } else if (frame.Identifier == "PREGAMEFRAME") {
      PregameFrame pregameFrame = (PregameFrame)frame;
      pregameFrame.SetData(dayData);
    }
  }

  public void FrameWillHide(Frame frame) { }

//----------------------
// STAT METHODS
//----------------------

  public void Earn(float earnings, float tip) {
    Debug.Log("EARNED: (" + earnings + "," + tip + ")");
    // Earnings and tips are kept under separate keys so EvaluatePlayer can total them apart. The
    // coin display shows their sum.
    dayData.AddFloatForKey("EARNINGS_KEY", earnings);
    dayData.AddFloatForKey("TIPS_KEY", tip);
    UpdateCoinDisplay();
  }

  /// <summary>
  /// Spending is subtracted from earnings only, never from tips.
  /// </summary>
  public void Spend(float value) {
    dayData.SubtractFloatForKey("EARNINGS_KEY", value);
    UpdateCoinDisplay();

  }

  /// <summary>
  /// Angry departures also add to the shared satisfaction sum, so the evaluated average includes
  /// them. Per-race keys use the upper-cased race name.
  /// </summary>
  public void CustomerLeft(string race, float satisfactionLevel) {
    dayData.AddIntForKey("CUSTOMERS_ANGRY_KEY", 1);
    dayData.AddFloatForKey("CUSTOMERS_SATISFACTION_KEY", satisfactionLevel);
    dayData.AddIntForKey(race.ToUpper() + "_ANGRY_KEY", 1);
  }

  public void CustomerMissed() {
    dayData.AddIntForKey("CUSTOMERS_MISSED_KEY", 1);
  }

  public void CustomerLeftHappy(string race, float satisfactionLevel, float serveTime) {
    dayData.AddIntForKey("CUSTOMERS_HAPPY_KEY", 1);
    dayData.AddFloatForKey("CUSTOMERS_SATISFACTION_KEY", satisfactionLevel);
    // A satisfaction of 3.0 or more counts as a tip, which feeds the second emblem check.
    if (satisfactionLevel >= 3.0f) {
      dayData.AddIntForKey("CUSTOMERS_LEFT_TIP_KEY", 1);
    }

    dayData.AddIntForKey(race.ToUpper() + "_SERVED_KEY", 1);
    dayData.AddFloatForKey(race.ToUpper() + "_TOTAL_SATISFACTION_KEY", satisfactionLevel);
    // Keeps the fastest serve time. A stored 0 counts as unset, so the first serve of the day
    // always replaces it.
    if (dayData.FloatForKey("SERVE_TIME_KEY") > serveTime || dayData.FloatForKey("SERVE_TIME_KEY") == 0) {
      dayData.SetFloatForKey("SERVE_TIME_KEY", serveTime);
    }
    int customersHappy = dayData.IntForKey("CUSTOMERS_HAPPY_KEY");
    Singleton<EventManager>.Instance.TriggerEvent(new CustomerServeEvent(customersHappy));

  }

  public void DrinkWasServed(CupData cupData) {
    dayData.AddIntForKey("DRINKS_SERVED_KEY", 1);
    // The layer key uses the integer value of cupSize.
    dayData.AddIntForKey("LAYER" + ((int)cupData.cupSize) + "_POTIONS_SOLD_KEY", 1);

    foreach (Fill fillElement in cupData.fills) {
      dayData.AddIntForKey("MIX" + fillElement.GetComplexity() + "_SOLD_KEY", 1);
			dayData.AddIntForKey("COLOR" + fillElement.FillValue + "_SOLD_KEY", 1);
			
      short[] colorEssences = new short[]{1, 2, 4, 8, 16}; // needed to service earth essence fills
      for (int i = 0; i < colorEssences.Length; i++) {
        // Each fill value is tested against five single-bit masks, and each set bit counts one
        // colour component. For example, a fill value of 5 (1 | 4) counts COLOR1 and COLOR3.
        if((fillElement.FillValue & colorEssences[i]) == colorEssences[i]) {
          dayData.AddIntForKey("COLOR" + (i + 1) + "_COMPONENT_SOLD_KEY", 1);
        }
      }
    }

    foreach (AddOnData addOnElement in cupData.addOns) {
      // Index 6 is condiment 4 and index 7 is garnish 4. Indices 0 to 2 are condiments 1 to 3. Any
      // other index is a garnish numbered index minus 2, so 3 is garnish 1 and 5 is garnish 3.
      if(addOnElement.index == 6) {
        dayData.AddIntForKey("CONDIMENT4_SOLD_KEY", 1);
        dayData.AddIntForKey("CONDIMENT_SOLD_KEY", 1);
      } else if(addOnElement.index == 7) {
        dayData.AddIntForKey("GARNISH4_SOLD_KEY", 1);
        dayData.AddIntForKey("GARNISH_SOLD_KEY", 1);
      } else if(addOnElement.index < 3) {
        dayData.AddIntForKey("CONDIMENT" + (addOnElement.index + 1) + "_SOLD_KEY", 1);
        dayData.AddIntForKey("CONDIMENT_SOLD_KEY", 1);
      } else {
        dayData.AddIntForKey("GARNISH" + (addOnElement.index - 2) + "_SOLD_KEY", 1);
        dayData.AddIntForKey("GARNISH_SOLD_KEY", 1);
      }
    }
    foreach (RuneData rune in cupData.runes) {
      dayData.AddIntForKey("RUNE" + (rune.Index + 1) + "_SOLD_KEY", 1);
    }
  }

  public void DrinkWasWasted() {
    dayData.AddIntForKey("DRINKS_WASTED_KEY", 1);
  }

  public void SnackWasServed(SnackData snackData) {
    dayData.AddIntForKey("SNACKS_SERVED_KEY", 1);
    dayData.AddIntForKey(snackData.key.ToUpper() + "_SOLD_KEY", 1);
    // Only snack add-ons with index 6 or 7 are counted; other indices record no add-on key.
    foreach (AddOnData addOnElement in snackData.addOns) {
      if(addOnElement.index == 6) {
        dayData.AddIntForKey("CONDIMENT4_SOLD_KEY", 1);
        dayData.AddIntForKey("CONDIMENT_SOLD_KEY", 1);
      } else if(addOnElement.index == 7) {
        dayData.AddIntForKey("GARNISH4_SOLD_KEY", 1);
        dayData.AddIntForKey("GARNISH_SOLD_KEY", 1);
      }
    }
  }

  public void SnackWasWasted() {
    dayData.AddIntForKey("SNACKS_WASTED_KEY", 1);
  }
  
  /// <summary>
  /// Booster keys are one-based, so index 0 records BOOSTER1, both overall and per race.
  /// </summary>
  public void BoosterWasServed(BoosterData boosterData, string race) {
    dayData.AddIntForKey("BOOSTER" + (boosterData.index + 1) + "_SOLD_KEY", 1);
    dayData.AddIntForKey("BOOSTER" + (boosterData.index + 1) + "_TO_" + race.ToUpper() + "_SOLD_KEY", 1);
  }

  public void DispenserWasUsed(int index) {
    int num = index + 1;
    dayData.AddIntForKey("DISPENSER" + num + "_USED_KEY", 1);
  }

  public void SunScrollWasUsed() {
    dayData.AddIntForKey("SUN_SCROLL_USED_KEY", 1);

  }

  public void GoblinScrollWasUsed() {
    dayData.AddIntForKey("GOBLIN_SCROLL_USED_KEY", 1);
  }

  public void GoblinThiefKicked() {
    dayData.AddIntForKey("GOBLIN_THIEF_KICKED_KEY", 1);
  }

  public void EvilEyeKicked() {
    dayData.AddIntForKey("EVIL_EYE_KICKED_KEY", 1);
  }

  public void EventOrderOrdered() {
    dayData.AddIntForKey("CURRENT_EVENT_ORDER_KEY", 1);
  }

  /// <summary>
  /// Subtracting lowers the count that GetSpecialOrderChance passes on.
  /// </summary>
  public void EventOrderLost() {
    dayData.SubtractIntForKey("CURRENT_EVENT_ORDER_KEY", 1);
  }

  public void SpecialDropDropped() {
    dayData.AddIntForKey("CHRISTMAS_GIFT_DROPPED_KEY", 1);
  }

  public void SpecialDropEarned() {
    dayData.AddIntForKey("CHRISTMAS_GIFT_EARNED_KEY", 1);
    UpdateSpecialDropDisplay();
  }

  /// <summary>
  /// Adds the current count to itself, so 3 earned becomes 6.
  /// </summary>
  public void DoubleSpecialDrops() {
    int currentDrops = dayData.IntForKey("CHRISTMAS_GIFT_EARNED_KEY");
    dayData.AddIntForKey("CHRISTMAS_GIFT_EARNED_KEY", currentDrops);
  }

  /// <summary>
  /// The chance depends on how many drops have already dropped today. GetSpecialOrderChance uses
  /// the same lookup with the current event order count instead.
  /// </summary>
  public float GetSpecialDropsDropChance(GuestRarity rarity) {
    return eventDropChanceList.GetEasterEggDropChance(dayData.IntForKey("CHRISTMAS_GIFT_DROPPED_KEY"), rarity);
  }

  public float GetSpecialOrderChance(GuestRarity rarity) {
    return eventDropChanceList.GetEasterEggDropChance(dayData.IntForKey("CURRENT_EVENT_ORDER_KEY"), rarity );
  }

  /// <summary>
  /// True only while Balance.EventLootStarted holds and the saved drop location equals the current
  /// venue index.
  /// </summary>
  public bool IsSpecialDropFoundInVenue() {
    if (Balance.EventLootStarted()) {
      return (PlayerSaveData.Instance.LevelForKey("CHRISTMAS_GIFT_LOCATION") == PlayerSaveData.Instance.GetCurrentVenue());
    }
    return false;
  }

  public void GenerateNewSpecialDropLocation() {
    if (Balance.EventLootStarted()) {
      // Random.Range with int bounds excludes the maximum, so the location is 0 to VENUES_UNLOCKED
      // - 1. Outside the event it is set to -1.
      PlayerSaveData.Instance.SetKeyValue("CHRISTMAS_GIFT_LOCATION", Random.Range(0, PlayerSaveData.Instance.LevelForKey("VENUES_UNLOCKED")));
    } else {
      PlayerSaveData.Instance.SetKeyValue("CHRISTMAS_GIFT_LOCATION", -1);
    }
  }

  private void UpdateTimeDisplay() {
    if (EventManager.Instance != null) {
      float time = (maxTime - runningTime) * timeMult;
      EventManager.Instance.TriggerEvent(new TimeChangeEvent(time));
    }
  }

  private void UpdateCoinDisplay() {
    if (EventManager.Instance != null) {
      float coins = dayData.FloatForKey("EARNINGS_KEY") + dayData.FloatForKey("TIPS_KEY");
      EventManager.Instance.TriggerEvent(new CoinChangeEvent(coins));
    }
  }

  /// <summary>
  /// Reports the dropped count, not the earned count.
  /// </summary>
  private void UpdateSpecialDropDisplay() {
    if (EventManager.Instance != null) {
      int size = dayData.IntForKey("CHRISTMAS_GIFT_DROPPED_KEY");
      EventManager.Instance.TriggerEvent(new EasterEggChangeEvent(size));
    }
  }

  /// <summary>
  /// Lowers SHOW_LEVEL_AD by one on each exit and saves at once.
  /// </summary>
  public void WillExit() {
    int ad = PlayerSaveData.Instance.LevelForKey("SHOW_LEVEL_AD");
    ad--;
    PlayerSaveData.Instance.SetKeyValue("SHOW_LEVEL_AD", ad);
    PlayerManager.Instance.Save();
  }

  /// <summary>
  /// After an unlock, the Game scene is reloaded instead of reset in place. Otherwise the day
  /// resets here and the pregame frame appears.
  /// </summary>
  public void PlayNextDay() {
    if (didUnlock) {
      didUnlock = false;
      PPFrameManager.Instance.NavigateToScene("Game");
    }
    else {
      ResetGame();
    }
    didUnlock = false;
  }

  private void ResetGame() {
    dayData = new DataTable();
    dayData.SetStringForKey("LEVEL_NAME_KEY", venueList.GetCurrentVenue().key);
    // When the venue's day count modulo 10 is 9 (9, 19, 29 and so on), the target is one happy
    // customer. Otherwise it is the base duration divided by the average arrival rate, floored;
    // for example, 180 / 7 = 25.7 gives 25.
    if (PlayerSaveData.Instance.GetDaysForCurrentVenue() % 10 == 9) {
      dayData.SetIntForKey("TARGET_CUSTOMERS", 1);
    } else {
      dayData.SetIntForKey("TARGET_CUSTOMERS", Mathf.FloorToInt(GetBaseDayDuration() / GetAverageArrivalRate()));
    }
    StartPregame();
  }

  /// <summary>
  /// Records whether a tutorial applies, loads upgrades and stops the music; IntroRoutine restarts
  /// it later.
  /// </summary>
  public void OnFinishStart(LoadingFinishStart finishEvent) {
    hasTutorial = Singleton<TutorialManager>.Instance.HasCurrentDay();
    Debug.Log("DID FINISH Start!");
    UpgradeManager.Instance.Load();
    Singleton<BGMPlayer>.Instance.bgmSource.Stop();
  }

  /// <summary>
  /// The end of loading starts the first day through PlayNextDay.
  /// </summary>
  public void OnFinishLoad(LoadingFinishEnd finishEvent) {
    Debug.Log("DID FINISH LOADING!");
    PlayNextDay();
  }

  /// <summary>
  /// Releases the frame manager's callback only if it still points at this object. Removes the four
  /// listeners added in Initialize; the exit listener was added once and is not removed here.
  /// </summary>
  public void WillLeaveScene(ExitSceneEvent exitEvent) {

    if (PPFrameManager.Instance.callback == this) {
      PPFrameManager.Instance.callback = null;
    }

    Singleton<EventManager>.Instance.RemoveListener<LoadingFinishEnd>(OnFinishLoad);
    Singleton<EventManager>.Instance.RemoveListener<LoadingFinishStart>(OnFinishStart);
    Singleton<EventManager>.Instance.RemoveListener<TutorialActionEvent>(TutorialEventReceived);
    Singleton<EventManager>.Instance.RemoveListener<TutorialPhaseChange>(TutorialStateChangeEvent);
  }

  /// <summary>
  /// Registers this object as the frame manager's callback, so frame show and hide notifications
  /// reach FrameWillShow and FrameDidHide.
  /// </summary>
  public void Start() {
    if (PPFrameManager.Instance.callback != this) {
      PPFrameManager.Instance.callback = this;
    }
  }

  /// <summary>
  /// timeTask must already exist. StartGame creates it before it loads the tutorial day.
  /// </summary>
  private void StopTime(bool shouldStop) {
    timeActive = !shouldStop;
    if (timeActive) {
      timeTask.StartOrResume();
    } else {
      timeTask.Pause();
    }
  }

  public void TutorialEventReceived(TutorialActionEvent tutorialEvent) {
    // A value that fails bool.TryParse becomes false, which resumes the timer.
    if (tutorialEvent.eventKey == "PauseTimeAction") {
      string pauseVal = tutorialEvent.table.GetValueForKey("IsPaused");
      bool val;
      bool.TryParse(pauseVal, out val);
      StopTime(val);
    } else if (tutorialEvent.eventKey == "ActivateTouchAction") {
      string touchVal = tutorialEvent.table.GetValueForKey("IsActive");
      bool val;
      bool.TryParse(touchVal, out val);
      TouchManager.SetTouchEnabled(val);
      ActionSearchTable table = tutorialEvent.table;
      // Enabled categories are cleared, then the value of each pair other than IsActive is added
      // as an enabled category.
      TouchManager.ClearCategories();
      if(table.Count > 0) {
        foreach(ActionKeyPair pair in table) {
          if(pair.key != "IsActive") {
            TouchManager.AddEnabledCategory(pair.value);
          }
        }
      }
    }
  }

  public void TutorialStateChangeEvent(TutorialPhaseChange tutorialEvent) {
    // Only the Ended phase clears hasTutorial; other phases leave it unchanged.
    if(tutorialEvent.state == TutorialPhase.Ended) {
      hasTutorial = false;
    }
  }
}
