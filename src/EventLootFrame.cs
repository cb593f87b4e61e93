/*
 * Sells a single in-app product. The button shows the store price when one is available, and
 * BuyLoot starts the purchase behind a loading indicator. When a PurchaseModalCloseEvent arrives,
 * the frame closes and broadcasts PurchaseEventLootEvent so other code can react.
 */
using Lanretor;
using Lanretor.Monetization;
using Lanretor.Util;
using UnityEngine;
using UnityEngine.UI;

public class EventLootFrame : TalnoRa.UI.ScalingFrame 
{
	[SerializeField]
	private Text buyButtonText;
	private string productId = "com.lanretor.talnora.holidayloot";


	void Start ()
	{
		// Keeps the label set in the scene unless the purchase receiver returns a price string for
		// the product.
		if ( PurchaseReceiver.Instance.GetUpdatedPrice(productId) != string.Empty ) { 
			buyButtonText.text = PurchaseReceiver.Instance.GetUpdatedPrice(productId);
		}
	}

	public void BuyLoot ()
	{
		
		// Blocks taps while the purchase is in flight; DidClosePurchaseModal turns them back on.
		Interactable = false;
		LoadingIndicator loadingIndicator = GameObject.FindGameObjectWithTag ("LoadingIndicator").GetComponent<LoadingIndicator> ();
		loadingIndicator.ShowLoading ();
		PurchaseManager.Instance.Purchase (productId);
	}
	public override void DidPressBack ()  
	{
		PPFrameManager.Instance.HideCurrent (true);
		var blurBackground = GameObject.FindGameObjectWithTag ("BlurBackground");
		if (blurBackground != null && blurBackground.GetComponent<BlurShaderPanel> () != null) {
			blurBackground.GetComponent<BlurShaderPanel> ().HideBlur (true);
		}
	}

	private void OnEnable ()
	{
		// Listening only while enabled keeps a disabled frame from reacting to purchase modal
		// closes.
		EventManager.Instance.AddListener<PurchaseModalCloseEvent> ( DidClosePurchaseModal );
	}
	private void OnDisable ()
	{
		EventManager.Instance.RemoveListener<PurchaseModalCloseEvent> ( DidClosePurchaseModal );
	
	}

	public void DidClosePurchaseModal ( PurchaseModalCloseEvent closeEvent ) 
	{
		Interactable = true;
		DidPressBack ();
		EventManager.Instance.TriggerEvent (new PurchaseEventLootEvent ());
	}
}
