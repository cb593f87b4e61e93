/*
 * Turns purchase outcomes reported by PurchaseManager into purchase-result UI. OnEnable subscribes
 * to the manager's completion and failure events, and OnDisable removes them. A completed purchase
 * whose validation result is OK is looked up in inAppList and shown as a success modal. Any other
 * validation result, and any failure reason, is turned into text and mapped to a localized error
 * key. GetUpdatedPrice reads the store's localized price for one product.
 */
using UnityEngine;
using Lanretor.Util;
using Lanretor.Monetization;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class PurchaseReceiver : Bribedex.Singleton<PurchaseReceiver>
{
	public InAppList inAppList;

	private string eventLootProductId = "com.lanretor.talnora.holidayloot";
												   

	/// <summary>
	/// If another object is already registered as Instance, this duplicate's GameObject is
	/// destroyed, so the first receiver keeps handling events.
	/// </summary>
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

	private void OnEnable() 
	{
		// PurchaseManager.Instance must already exist when this object is enabled and again when
		// it is disabled.
		PurchaseManager.Instance.PurchaseCompleted += OnPurchaseSuccess;
		PurchaseManager.Instance.PurchaseFailed += OnPurchaseFail;
	}

	private void OnDisable()
	{
		PurchaseManager.Instance.PurchaseCompleted -= OnPurchaseSuccess;
		PurchaseManager.Instance.PurchaseFailed -= OnPurchaseFail;
	}

	private void OnPurchaseSuccess(PurchaseManager manager, Product product, ValidationResult result)
	{
		if(result == ValidationResult.OK)
		{
			PurchaseItem(product.definition.id);
		}
		else
		{
			// A ValidationResult other than OK goes through the same string mapping as store
			// failures, so names the mapping doesn't list end up as ErrorException.
			ShowPurchaseModalFail(result.ToString());
		}
	}

	private void OnPurchaseFail(PurchaseManager manager, Product product, PurchaseFailureReason reason)
	{
		ShowPurchaseModalFail(reason.ToString());
	}

	public void DummyPurchase(string productId)
	{
		PurchaseItem(productId);
	}

	private void PurchaseItem(string productId)
	{
		// The two checks are independent: an id that is found in inAppList and also equals
		// eventLootProductId shows two success modals, and an id matching neither shows nothing.
		InAppData inAppData = inAppList.GetInAppDataForProductId(productId);
		if(inAppData != null)
		{
			ShowPurchaseModalSuccess(inAppData.productID, inAppData.type, inAppData.quantity);
		}
		if (productId == eventLootProductId) {
			ShowPurchaseModalSuccess (eventLootProductId, InAppType.EventLoot, 1);
		}
	}

	public void ShowPurchaseModalSuccess(string productId, InAppType type, int quantity)
	{
		LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag("LoadingIndicator").GetComponent<LoadingIndicator>();
		loadingIndicator.HideLoading ();
		PPFrameManager.Instance.ShowPurchaseSuccess(productId, type, quantity);
	}

	public void ShowPurchaseModalFail(string failureReason)
	{
		LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag("LoadingIndicator").GetComponent<LoadingIndicator>();
		loadingIndicator.HideLoading ();
		// Exact comparison with enum names made by ToString: PurchaseFailureReason.UserCancelled
		// becomes "UserCancelled" and selects ErrorCancelled.
		if(failureReason == "PurchasingUnavailable")
		{
			PPFrameManager.Instance.ShowPurchaseError("PurchaseFrame.ErrorNoInternet");
		}
		else if(failureReason == "SignatureInvalid")
		{
			PPFrameManager.Instance.ShowPurchaseError("PurchaseFrame.ErrorInvalid");
		}
		else if(failureReason == "UserCancelled")
		{
			PPFrameManager.Instance.ShowPurchaseError("PurchaseFrame.ErrorCancelled");
		}
		else
		{
			PPFrameManager.Instance.ShowPurchaseError("PurchaseFrame.ErrorException");
		}
	}

	public string GetUpdatedPrice(string productId)
	{
		// Linear scan of the store catalog; an unknown id returns an empty string.
		foreach(var product in PurchaseManager.Instance.Products)
		{
			if(productId == product.definition.id)
				return product.metadata.localizedPriceString;
		}

		return string.Empty;
	}
}
