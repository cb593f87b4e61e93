/*
 * Frame for a single remove-ads in-app purchase. It shows the stored price on its button when one
 * is known, and starts the purchase behind a loading indicator. When the purchase modal closes, it
 * re-enables itself, shows the frame that FrameFromTop(1) returns, and hides the blur background.
 */
using UnityEngine;
using TalnoRa.UI;
using SmartLocalization;
using UnityEngine.UI;

public class RemoveAdsFrame : ScalingFrame {

  [SerializeField]
  private Text buyButtonText;

  private string productId = "com.lanretor.talnora.removeads";

	// Use this for initialization
  void Start () {
    // The button keeps its existing label unless an updated price is stored for this product id.
    if (Purchaser.Instance.updatedPrices.Contains(productId)) {
      buyButtonText.text = (string)Purchaser.Instance.updatedPrices[productId];
    }
  }

  public void BuyRemoveAds() {
    // Input stays off until the purchase modal close event arrives.
    Interactable = false;

    LoadingIndicator indicator = GameObject.FindGameObjectWithTag("LoadingIndicator").GetComponent<LoadingIndicator>();
    indicator.ShowLoading();
    Purchaser.Instance.PurchaseInApp(productId);
  }

  public void DidPressBack() {
    PPFrameManager.Instance.HideCurrent(true);
    PPFrameManager.Instance.FrameFromTop(1).Show(true);

    GameObject blurBrackground = GameObject.FindGameObjectWithTag("BlurBackground");
    if (blurBrackground != null && blurBrackground.GetComponent<BlurShaderPanel>() != null) {
      blurBrackground.GetComponent<BlurShaderPanel>().HideBlur(true);
    }
  }

  void OnEnable() {
    EventManager.Instance.AddListener<PurchaseModalCloseEvent>(DidClosePurchaseModal);
  }

  void OnDisable() {
    EventManager.Instance.RemoveListener<PurchaseModalCloseEvent>(DidClosePurchaseModal);
  }

  public void DidClosePurchaseModal(PurchaseModalCloseEvent closeEvent) {
    Interactable = true;
    DidPressBack();
  }
}
