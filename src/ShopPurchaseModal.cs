/*
 * Fills a modal telling the player that more of a currency is needed and routes its button to the
 * coin or gem page of the frame that opened it, or closes it for spring eggs.
 */
using UnityEngine;
using SmartLocalization;
using SmartLocalization.Editor;
using Lanretor.UI;
using TalnoRa.UI;

public class ShopPurchaseModal : MonoBehaviour
{
    [SerializeField] private Frame frame;
    [SerializeField] private LocalizedText title;
    [SerializeField] private LocalizedText description;
    [SerializeField] private LocalizedText buttonText;

    protected CurrencyType type;

    public void SetFrame(Frame frame)
    {
        this.frame = frame;
    }

    /// <summary>
    /// Coins use the coin wording; rubies and sapphires share the gem wording; any other currency
    /// gets the egg wording with a plain OK button that takes no parameters.
    /// </summary>
    public void SetPurchaseData(CurrencyType type)
    {
        this.type = type;

        if (type == CurrencyType.Coins)
        {
            string coins = LanguageManager.Instance.GetTextValue("Generic.Coins");
            title.SetParameters(new string[] { coins });
            description.SetParameters(new string[] { coins });
            buttonText.SetKey("ShopPurchaseModal.Button");
            buttonText.SetParameters(new string[] { coins });
        }
        else if (type == CurrencyType.Sapphire || type == CurrencyType.Ruby)
        {
            string gems = LanguageManager.Instance.GetTextValue("Generic.Gems");
            title.SetParameters(new string[] { gems });
            description.SetParameters(new string[] { gems });
            buttonText.SetKey("ShopPurchaseModal.Button");
            buttonText.SetParameters(new string[] { gems });
        }
        else
        {
            string eggs = LanguageManager.Instance.GetTextValue("Generic.Eggs");
            title.SetParameters(new string[] { eggs });
            description.SetParameters(new string[] { eggs });
            buttonText.SetKey("Button.OK!");
        }
    }

    /// <summary>
    /// The frame is tested as a shop frame first, then as a venue frame; Unity's object check
    /// treats a missing or destroyed frame as false, and if neither matches the press does nothing.
    /// </summary>
    public virtual void PurchaseMoreCurrency()
    {
        ShopFrame shopFrame = frame as ShopFrame;
        VenueFrame venueFrame = frame as VenueFrame;

        if (shopFrame)
        {
            if (type == CurrencyType.Coins)
            {
                shopFrame.DidPressCoins();
            }
            else if (type == CurrencyType.SpringEggs)
            {
                CloseModal();
            }
            else
            {
                // Every currency other than coins and spring eggs is sent to the gems page.
                shopFrame.DidPressGems();
            }
        }
        else if (venueFrame)
        {
            if (type == CurrencyType.Coins)
            {
                venueFrame.DidPressCoins();
            }
            else if (type == CurrencyType.SpringEggs)
            {
                CloseModal();
            }
            else
            {
                venueFrame.DidPressGems();
            }
        }
    }

    /// <summary>
    /// Destroys the whole modal GameObject, not only this component.
    /// </summary>
    public void CloseModal()
    {
        Destroy(gameObject);
    }
}
