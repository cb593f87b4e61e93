
/*
 * Out-of-currency modal for guests: for the three seasonal currencies it just closes, and for any
 * other type it passes the request to purchaser when one is set.
 */
using TalnoRa;

public class GuestPurchaseModal : ShopPurchaseModal {

    public ICurrencyPurchase purchaser;

    public override void PurchaseMoreCurrency()
    {
        if(type == CurrencyType.HalloweenPumpkins || type == CurrencyType.ChristmasGifts || type == CurrencyType.SpringEggs){
            CloseModal();
            return;
        }

        if(purchaser != null){
            purchaser.DidPressMore(type);
        }
    }

}
