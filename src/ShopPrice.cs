/*
 * Shows a price split into coins, rubies and sapphires, hiding the container of any currency whose
 * price is exactly zero and formatting the others with the coin formatter.
 */
using UnityEngine;
using UnityEngine.UI;
using TalnoRa.Constants;
using Lanretor.AssetLoader;

public class ShopPrice : MonoBehaviour
{
    [SerializeField] private GameObject coinPriceContainer;
    [SerializeField] private GameObject rubyPriceContainer;
    [SerializeField] private GameObject sapphirePriceContainer;

    [SerializeField] private GameObject gemsContainer;

    [SerializeField] private Text coinPriceText;
    [SerializeField] private Text rubyPriceText;
    [SerializeField] private Text sapphirePriceText;

    /// <summary>
    /// A negative price is not zero, so it is shown as formatted text.
    /// </summary>
    public void SetData(float coinPrice, float rubyPrice, float sapphirePrice)
    {
        if (coinPrice == 0)
        {
            coinPriceContainer.SetActive(false);
        }
        else
        {
            coinPriceContainer.SetActive(true);
            coinPriceText.text = Constants.FormattedCoins(coinPrice);
        }

        if(rubyPrice == 0)
        {
            rubyPriceContainer.SetActive(false);
        }
        else
        {
            rubyPriceContainer.SetActive(true);
            rubyPriceText.text = Constants.FormattedCoins(rubyPrice);
        }

        if(sapphirePrice == 0)
        {
            sapphirePriceContainer.SetActive(false);
        }
        else
        {
            sapphirePriceContainer.SetActive(true);
            sapphirePriceText.text = Constants.FormattedCoins(sapphirePrice);
        }
    }

}
