/*
 * Sets up Unity IAP with a fixed catalog of coin, gem and event-loot consumables plus one
 * non-consumable ad removal, starts purchases, and grants the result on completion. Setup is lazy:
 * a CoinFrameShownEvent from EventManager reaches StartPurchaser, then Initialize, then
 * InitializePurchasing. The asynchronous UnityPurchasing.Initialize then answers through
 * OnInitialized, which stores the controller and caches prices, or through OnInitializeFailed.
 * ProcessPurchase maps the product id to a reward and stores it in validProduct. It then sends the
 * receipt to PlayFab for Google Play validation, and the PlayFab callbacks show the success or
 * error modal from that shared field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Lanretor.Util;
using UnityEngine.Purchasing;

public class Purchaser : Bribedex.Singleton<Purchaser>, IStoreListener
{
	/// <summary>
	/// Each id serves as the Unity IAP product id and also as the store-specific id for both the
	/// Apple App Store and Google Play.
	/// </summary>
	private static string coins_handful = "com.lanretor.talnora.handfulofcoins";
	private static string coins_pouch = "com.lanretor.talnora.pouchofcoins";
	private static string coins_bag = "com.lanretor.talnora.bagofcoins";
	private static string coins_box = "com.lanretor.talnora.boxofcoins";
	private static string coins_crate = "com.lanretor.talnora.crateofcoins";
	private static string coins_bag_fifty_off = "com.lanretor.talnora.bagofcoinsfiftyoff";
	private static string coins_box_fifty_off = "com.lanretor.talnora.boxofcoinsfiftyoff";
	private static string coins_crate_fifty_off = "com.lanretor.talnora.crateofcoinsfiftyoff";
	private static string gems_handful = "com.lanretor.talnora.handfulofgems";
	private static string gems_pouch = "com.lanretor.talnora.pouchofgems";
	private static string gems_bag = "com.lanretor.talnora.bagofgems";
	private static string gems_box = "com.lanretor.talnora.boxofgems";
	private static string gems_crate = "com.lanretor.talnora.crateofgems";
	private static string gems_bag_fifty_off = "com.lanretor.talnora.bagofgemsfiftyoff";
	private static string gems_box_fifty_off = "com.lanretor.talnora.boxofgemsfiftyoff";
	private static string gems_crate_fifty_off = "com.lanretor.talnora.crateofgemsfiftyoff";
	private static string remove_ads = "com.lanretor.talnora.removeads";

	private static string vday_loot = "com.lanretor.talnora.vdayloot";
	private static string easter_loot = "com.lanretor.talnora.easterloot";
	private static string anniv_loot = "com.lanretor.talnora.annivloot";
	private static string halloween_loot = "com.lanretor.talnora.halloweenloot";


	/// <summary>
	/// Static, so they outlive a destroyed duplicate instance; IsInitialized requires both to be
	/// set.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;

	/// <summary>
	/// Written by ProcessPurchase and read later by the PlayFab callbacks; a second purchase that
	/// completes before the first validation returns overwrites it.
	/// </summary>
	private InAppProduct validProduct;

	/// <summary>
	/// Product id to localized price string, filled by OnInitialized; only the first price seen for
	/// an id is kept.
	/// </summary>
	public Hashtable updatedPrices;

	private void Awake()
	{
		if(Instance != null)
		{
			if(Instance != this)
			{
				Destroy(gameObject);
			}
		}
	}

	private void Initialize()
	{
		// The price table is created before purchasing starts, so it exists when OnInitialized
		// runs.
		if (m_StoreController == null)
		{
			updatedPrices = new Hashtable();

			InitializePurchasing();				
		}
	}

	/// key:
	/// coins_handful = 2,500
	/// coins_pouch = 7,500
	/// coins_bag = 32,500
	/// coins_box = 106,250
	/// coins_crate = 250,000
	/// gems_handful = 20
	/// gems_pouch = 60
	/// gems_bag = 260
	/// gems_box = 850
	/// gems_crate = 2,000
	public void InitializePurchasing()
	{
		// Once the controller and extension provider are stored, repeat calls return without
		// rebuilding the catalog.
		if (IsInitialized())
		{
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// first field is the actual pack and second part is the store identifier
		builder.AddProduct(coins_handful, ProductType.Consumable, new IDs{ {coins_handful, AppleAppStore.Name}, {coins_handful, GooglePlay.Name}});
		// Consumable products can be bought again and again, so each completion grants the reward
		// anew.
		builder.AddProduct(coins_pouch, ProductType.Consumable, new IDs{ {coins_pouch, AppleAppStore.Name}, {coins_pouch, GooglePlay.Name}});
		builder.AddProduct(coins_bag, ProductType.Consumable, new IDs{ {coins_bag, AppleAppStore.Name}, {coins_bag, GooglePlay.Name}});
		builder.AddProduct(coins_box, ProductType.Consumable, new IDs{ {coins_box, AppleAppStore.Name}, {coins_box, GooglePlay.Name}});
		builder.AddProduct(coins_crate, ProductType.Consumable, new IDs{ {coins_crate, AppleAppStore.Name}, {coins_crate, GooglePlay.Name}});
		builder.AddProduct(coins_bag_fifty_off, ProductType.Consumable, new IDs{ {coins_bag_fifty_off, AppleAppStore.Name}, {coins_bag_fifty_off, GooglePlay.Name}});
		builder.AddProduct(coins_box_fifty_off, ProductType.Consumable, new IDs{ {coins_box_fifty_off, AppleAppStore.Name}, {coins_box_fifty_off, GooglePlay.Name}});
		builder.AddProduct(coins_crate_fifty_off, ProductType.Consumable, new IDs{ {coins_crate_fifty_off, AppleAppStore.Name}, {coins_crate_fifty_off, GooglePlay.Name}});
		builder.AddProduct(gems_handful, ProductType.Consumable, new IDs{ {gems_handful, AppleAppStore.Name}, {gems_handful, GooglePlay.Name}});
		builder.AddProduct(gems_pouch, ProductType.Consumable, new IDs{ {gems_pouch, AppleAppStore.Name}, {gems_pouch, GooglePlay.Name}});
		builder.AddProduct(gems_bag, ProductType.Consumable, new IDs{ {gems_bag, AppleAppStore.Name}, {gems_bag, GooglePlay.Name}});
		builder.AddProduct(gems_box, ProductType.Consumable, new IDs{ {gems_box, AppleAppStore.Name}, {gems_box, GooglePlay.Name}});
		builder.AddProduct(gems_crate, ProductType.Consumable, new IDs{ {gems_crate, AppleAppStore.Name}, {gems_crate, GooglePlay.Name}});
		builder.AddProduct(gems_bag_fifty_off, ProductType.Consumable, new IDs{ {gems_bag_fifty_off, AppleAppStore.Name}, {gems_bag_fifty_off, GooglePlay.Name}});
		builder.AddProduct(gems_box_fifty_off, ProductType.Consumable, new IDs{ {gems_box_fifty_off, AppleAppStore.Name}, {gems_box_fifty_off, GooglePlay.Name}});
		builder.AddProduct(gems_crate_fifty_off, ProductType.Consumable, new IDs{ {gems_crate_fifty_off, AppleAppStore.Name}, {gems_crate_fifty_off, GooglePlay.Name}});
		// Ad removal is the one non-consumable; stores can restore it, which RestorePurchases
		// triggers on Apple platforms.
		builder.AddProduct(remove_ads, ProductType.NonConsumable, new IDs{ {remove_ads, AppleAppStore.Name}, {remove_ads, GooglePlay.Name}});


		// Holiday Loot purchases
		builder.AddProduct(vday_loot, ProductType.Consumable, new IDs{ {vday_loot, AppleAppStore.Name}, {vday_loot, GooglePlay.Name}});
		builder.AddProduct(easter_loot, ProductType.Consumable, new IDs{ {easter_loot, AppleAppStore.Name}, {easter_loot, GooglePlay.Name}});
		builder.AddProduct(anniv_loot, ProductType.Consumable, new IDs{ {anniv_loot, AppleAppStore.Name}, {anniv_loot, GooglePlay.Name}});
		builder.AddProduct(halloween_loot, ProductType.Consumable, new IDs{ {halloween_loot, AppleAppStore.Name}, {halloween_loot, GooglePlay.Name}});
		// kick start the IAP system
		UnityPurchasing.Initialize(this, builder);
	}


	private bool IsInitialized()
	{
		// Logs on every check, including each purchase attempt.
		Debug.Log("Checking if store is initialized.");
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	// message used to purchase based off consumable product ID
	public void PurchaseInApp(string productId)
	{
		BuyProductID(productId);
	}

	/// <summary>
	/// Does not contact the store: it shows the success modal directly with the values it is given.
	/// </summary>
	public void PurchaseInApp(string productId, InAppType type, int quantity)
	{
		ShowPurchaseModal(productId, type, quantity);
	}

	// sets ShowPurchaseSuccess if purchase successful
	private void BuyProductID(string productId)
	{
		try
		{
			if (IsInitialized())
			{

				// look up Product reference with productId
				var product = m_StoreController.products.WithID(productId);

				// verify that the purchas is available.
				if(product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id)); 
					// ... buy the product. Expect an asynchronous call to ProcessPurchase
					m_StoreController.InitiatePurchase(product);
				}
				else
				{
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				}
			}
			else
			{
				Debug.Log("BuyProductID FAIL. Not initialized.");
				// An uninitialized store is reported to the player with the no-internet error key.
				ShowPurchaseModal("PurchaseFrame.ErrorNoInternet");
			}
		}
		catch(Exception e)
		{
			Debug.Log(String.Concat("BuyProductID: FAIL. Exception during purchase. ", e));
			// An exception from the lookup or from InitiatePurchase is caught here and shown as
			// the generic exception error.
			ShowPurchaseModal("PurchaseFrame.ErrorException");
		}
	}

	public void RestorePurchases()
	{
		Debug.Log ("RESTORE PURCHASE");

		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Restoring runs only on iPhone and macOS players; other platforms log and return.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");

			// fetch the mac extensions
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

			// begin restoration
			apple.RestoreTransactions(delegate(bool result) {
				string str = "RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.";
				Debug.Log(str);
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}

	}

	/// Called when returned a valid  response from Unity IAP
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		foreach(Product product in controller.products.all)
		{
			// The Contains check keeps Hashtable.Add from throwing ArgumentException on a repeated
			// key.
			if(!updatedPrices.Contains(product.definition.id))
			{
				updatedPrices.Add(product.definition.id, product.metadata.localizedPriceString);
			}
		}
	}

	public IEnumerator purchaseLater()
	{
		// Waits three seconds, then passes the literal id below through BuyProductID.
		yield return new WaitForSeconds (3);
		PurchaseInApp ("coins_pouch");
	}

	/// Called when Unity IAP fails to initialize
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// purchasing set-up has not succeeded. check `error` for the reason. // Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// Called when a purchase completes; the receipt is then validated
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) 
	{
		// Reset to an empty id with type Coins and quantity 0, so an unrecognized product leaves
		// this default for the validation callbacks.
		validProduct = new InAppProduct(string.Empty, InAppType.Coins, 0);

		int coinValue 			= 0;
		int gemValue			= 0;
		bool removeAdsValue 	= false;
		int eventLootValue		= 0;

        // A consumable product has been purchased by this user.
        // Grant cion amounts depending on the product identifier
        if (String.Equals(args.purchasedProduct.definition.id, coins_handful, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            coinValue = 2500;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins_pouch, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            coinValue = 7500;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins_bag, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            coinValue = 32500;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins_box, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            coinValue = 106250;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins_crate, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            coinValue = 250000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins_bag_fifty_off, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            // Fifty-off variants grant the same amount as the full-price pack; for example, the
            // discounted bag gives 32,500 coins, as the plain bag does.
            coinValue = 32500;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins_box_fifty_off, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            coinValue = 106250;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, coins_crate_fifty_off, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            coinValue = 250000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gems_handful, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gemValue = 20;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gems_pouch, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gemValue = 60;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gems_bag, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gemValue = 260;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gems_box, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gemValue = 850;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gems_crate, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gemValue = 2000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gems_bag_fifty_off, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gemValue = 260;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gems_box_fifty_off, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gemValue = 850;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, gems_crate_fifty_off, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            gemValue = 2000;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, remove_ads, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            removeAdsValue = true;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, vday_loot, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            eventLootValue = 1;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, easter_loot, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            eventLootValue = 1;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, anniv_loot, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            eventLootValue = 1;
        }
        else if (String.Equals(args.purchasedProduct.definition.id, halloween_loot, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            eventLootValue = 1;
        }
        else {
            // An unrecognized id still goes on to receipt validation and still returns Complete.
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Exactly one of these can be true; for example, gems_box sets gemValue to 850 and yields
        // InAppProduct(id, Gems, 850).
        if (coinValue > 0)
        {
            validProduct = new InAppProduct(args.purchasedProduct.definition.id, InAppType.Coins, coinValue);
        }
        if (gemValue > 0)
        {
            validProduct = new InAppProduct (args.purchasedProduct.definition.id, InAppType.Gems, gemValue);
       }
        if (removeAdsValue)
        {
            validProduct = new InAppProduct(args.purchasedProduct.definition.id, InAppType.RemoveAds, 0);
		}
        if( eventLootValue > 0)
        {
            validProduct = new InAppProduct(args.purchasedProduct.definition.id, InAppType.EventLoot, eventLootValue);
        }

        string receipt = args.purchasedProduct.receipt;
		// The receipt is parsed as JSON, and its Payload string is parsed again for "json" and
		// "signature"; the Dictionary indexer throws KeyNotFoundException if a key is absent.
		Dictionary<string, object> _ht = MiniJsonExtensions.HashtableFromJson (receipt);
		string Payload = (string)_ht ["Payload"];

		var extraDataDict = MiniJsonExtensions.HashtableFromJson(Payload);
		String jsonData = (string)extraDataDict["json"];
		String signatureData = (string)extraDataDict["signature"];

		// Asynchronous: the modal appears only when PlayFab answers, through
		// OnValidateGoogleResult on success or OnPlayFabError on failure.
		PlayFab.PlayFabClientAPI.ValidateGooglePlayPurchase(new PlayFab.ClientModels.ValidateGooglePlayPurchaseRequest()
				{
					ReceiptJson = jsonData,
					Signature = signatureData,
					CurrencyCode = "USD",
					PurchasePrice = 199

				},
				(PlayFab.ClientModels.ValidateGooglePlayPurchaseResult result) => OnValidateGoogleResult(result),
				(PlayFab.PlayFabError error) => OnPlayFabError(error)
			);

		// Complete tells Unity IAP the transaction is finished; it is returned before the PlayFab
		// validation result is known.
		return PurchaseProcessingResult.Complete;
	}

	public void OnValidateResult(PlayFab.ClientModels.ValidateIOSReceiptResult result)
	{
		Debug.Log ("PLAYFAB --- Your receipt is valid");
		// Shows whatever validProduct holds at callback time, i.e. the product from the latest
		// ProcessPurchase.
		ShowPurchaseModal (validProduct.productId, validProduct.type, validProduct.quantity);
	}

	public void OnValidateGoogleResult(PlayFab.ClientModels.ValidateGooglePlayPurchaseResult result){
		Debug.Log ("PLAYFAB --- Your android receipt is valid");
		// On valid receipts the reward from ProcessPurchase is shown; an unrecognized product
		// shows the default empty id with quantity 0.
		ShowPurchaseModal (validProduct.productId, validProduct.type, validProduct.quantity);
	}

	public void OnPlayFabError(PlayFab.PlayFabError error)
	{
		Debug.Log ("PLAYFAB --- Your receipt is invalid " + error.ErrorMessage + " wew " + error.ErrorDetails);
		// Any PlayFab error, whatever its cause, is shown with the invalid-purchase error key.
		ShowPurchaseModal ("PurchaseFrame.ErrorInvalid");
	}

	/// Called when a purchase fails
	/// Show modal window with incomplete purchase message
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) 
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		// Every failure reason is shown with the cancelled error key; the reason itself is only
		// logged.
		ShowPurchaseModal("PurchaseFrame.ErrorCancelled");
	}



	public void ShowPurchaseModal(string productId, InAppType type, int quantity)
	{
		// Needs a GameObject tagged LoadingIndicator; if none exists, FindGameObjectWithTag
		// returns null and GetComponent throws.
		LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag("LoadingIndicator").GetComponent<LoadingIndicator>();
		loadingIndicator.HideLoading ();
		PPFrameManager.Instance.ShowPurchaseSuccess(productId, type, quantity);
	}

	public void ShowPurchaseModal(string failureReason)
	{
		LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag("LoadingIndicator").GetComponent<LoadingIndicator>();
		loadingIndicator.HideLoading ();
		PPFrameManager.Instance.ShowPurchaseError(failureReason);
	}

	/// <summary>
	/// Event handler for CoinFrameShownEvent: the registered instance initializes, and a duplicate
	/// that receives the event destroys its own GameObject.
	/// </summary>
	public void StartPurchaser(CoinFrameShownEvent shownEvent)
	{
		if(Instance != null)
		{
			if(Instance == this)
			{
					Initialize();
			}
			else
			{
				Destroy(gameObject);
			}
		}
	}

	public void OnEnable()
	{
		// Initialization therefore waits until the first CoinFrameShownEvent is raised while this
		// object is enabled.
		EventManager.Instance.AddListener<CoinFrameShownEvent>(StartPurchaser);
	}

	public void OnDisable()
	{
		// Removal is skipped when EventManager.Instance is already null.
		if(EventManager.Instance != null)
		{
			EventManager.Instance.RemoveListener<CoinFrameShownEvent>(StartPurchaser);
		}
	}
}
