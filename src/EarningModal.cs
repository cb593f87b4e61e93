/*
 * Modal holding per-currency flags, base amounts, counters and a shop price for other code to
 * read; its only behavior shows or hides the doubling pane.
 */
using UnityEngine;

public class EarningModal : BasicModal
{
    public bool hasCoin;
    public bool hasRuby;
    public bool hasSapphire;

    public float baseCoin;
    public float baseRuby;
    public float baseSapphire;

    public CurrencyValueCount coinCVC;
    public CurrencyValueCount rubyCVC;
    public CurrencyValueCount sapphireCVC;

    public ShopPrice shopPrice;

    public GameObject doubleRoot;

    public void EnableDoublePane(bool shouldEnable)
    {
        doubleRoot.SetActive(shouldEnable);
    }
}
