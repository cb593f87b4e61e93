/*
 * Shows a price as a currency icon plus a formatted amount, or as plain text with the icon hidden.
 * SetPrice loads the icon's bundle asynchronously. DidLoadSprite sets the sprite only if the
 * loaded bundle matches the current currency, so a late load for an earlier price does not
 * overwrite it.
 */
using UnityEngine;
using UnityEngine.UI;

using Lanretor.AssetLoader;

using TalnoRa.Constants;

public class CurrencyIcon : MonoBehaviour {
	public CurrencyDisplayList list;

	public Image image;

	public Text priceText;

	private CurrencyDisplayData currencyData;

	public Button button;

	public void SetPrice(CurrencyCost cost) {
		image.gameObject.SetActive(true);
		if (image != null) {
			currencyData = list.DisplayForType(cost.type);
			if (currencyData != null) {
				AssetLoader.Instance.LoadAssetBundle(currencyData.thumbLocation.assetBundleName, DidLoadSprite);
			}
		}
		
		if (priceText != null) {
			priceText.text = Constants.FormattedCoins(cost.cost);
		}
	}

	public void SetText(string text) {
		image.gameObject.SetActive(false);
		priceText.text = text;
	}

	private void DidLoadSprite(string bundlename) {
		if (image != null && currencyData != null && currencyData.thumbLocation.assetBundleName == bundlename) {
			image.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(currencyData.thumbLocation.assetName, typeof(Sprite));
		}
	}
}
