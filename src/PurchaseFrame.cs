/*
 * Purchase result modal. PurchaseSuccess grants items immediately and records the pre-grant
 * balances along with the granted amounts. PurchaseComplete, called from Done or back, later uses
 * those values to spawn currency animations and then closes the frame. PurchaseError zeroes the
 * currency amounts, so completing after an error spawns no currency.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

using TalnoRa.UI;

using Bribedex;

public class PurchaseFrame : ScalingFrame
{
	[SerializeField] private SmartLocalization.Editor.LocalizedText title;
	[SerializeField] private SmartLocalization.Editor.LocalizedText body;
    [SerializeField] private Button doneButton;
    
    /// <summary>
    /// Amounts granted by the last success; PurchaseComplete spawns an animation only for the
    /// nonzero ones.
    /// </summary>
    private float coinCount;
    private int rubyCount;
    private int sapphireCount;

    /// <summary>
    /// Balances read before the grant, passed to the spawner as starting values.
    /// </summary>
    private float currentCoinCount;
    private float currentRubyCount;
    private float currentSapphireCount;
    /// <summary>
    /// Set only in the event-loot branch; a nonzero value makes PurchaseComplete spawn frames.
    /// </summary>
    private int frameCount;

    /// <summary>
    /// Fixed amounts granted by an event-loot purchase.
    /// </summary>
    private int eventLootCoins = 106250;
    private int eventLootGems = 850;
    
    public void PurchaseSuccess( string productId, InAppType type, int quantity )
    {
        if( type == InAppType.Coins )
        {
            // Update total coins
            coinCount = quantity;
            currentCoinCount = PlayerSaveData.Instance.CurrentCoins;
            PlayerSaveData.Instance.EarnCoins( coinCount );

            title.localizedKey = "PurchaseFrame.Purchase Coins Completed";
            body.localizedKey = "PurchaseFrame.SuccessCoins";
            body.SetParameters( new string[] { quantity.ToString() } );
        }
        else if( type == InAppType.Gems )
        {
            // Update total gems
            rubyCount = quantity / 2;
            // Gems are split with integer division, so an odd quantity loses one: 7 gives 3 rubies
            // and 3 sapphires.
            sapphireCount = quantity / 2;

            currentRubyCount = PlayerSaveData.Instance.CurrentRubies;
            currentSapphireCount = PlayerSaveData.Instance.CurrentSapphires;
            PlayerSaveData.Instance.EarnRubyGems( rubyCount );
            PlayerSaveData.Instance.EarnSapphireGems( sapphireCount );

            title.localizedKey = "PurchaseFrame.Purchase Gems Completed";
            body.localizedKey = "PurchaseFrame.SuccessGems";
            body.SetParameters(new string[] { rubyCount.ToString(), sapphireCount.ToString() } );
        }
        else if( type == InAppType.RemoveAds )
        {
            PlayerSaveData.Instance.DisableAds();

            title.localizedKey = "PurchaseFrame.Remove Ads Completed";
            body.localizedKey = "PurchaseFrame.SuccessRemoveAds";
        }
        else if ( type == InAppType.EventLoot )
        {
            PlayerSaveData.Instance.PurchaseEventLoot();

            coinCount = eventLootCoins;
            currentCoinCount = PlayerSaveData.Instance.CurrentCoins;
            PlayerSaveData.Instance.EarnCoins(coinCount);

            // 850 / 2 gives 425 rubies here and 425 sapphires below.
            rubyCount = eventLootGems / 2;
            currentRubyCount = PlayerSaveData.Instance.CurrentRubies;
            PlayerSaveData.Instance.EarnRubyGems(rubyCount);

            sapphireCount = eventLootGems / 2;
            currentSapphireCount = PlayerSaveData.Instance.CurrentSapphires;
            PlayerSaveData.Instance.EarnSapphireGems(sapphireCount);

            // Each of these four guests gains one level, clamped to 1..100, so level 0 becomes 1
            // and level 100 stays 100; frameCount becomes 4.
            string[] cards = { "G_GINGER", "G_SKNOW", "G_XMASELF", "G_SANTA" };
            frameCount = cards.Length;

            foreach ( string card in cards )
            {
                int level = PlayerSaveData.Instance.GetGuestLevel( card );
                PlayerSaveData.Instance.SetGuestLevel(card, Mathf.Clamp( level + 1, 1, 100 ));
            }

            title.localizedKey = "PurchaseFrame.Purchase Completed";
            body.localizedKey = "PurchaseFrame.SuccessEvent";
        }

        // Saving and analytics happen for every type, including one that matches no branch.
        PlayerManager.Instance.Save();
        AnalyticsManager.DidPurchase( productId );
    }

    public void PurchaseError( string failureReason )
    {
        coinCount = 0f;
        rubyCount = 0;
        sapphireCount = 0;

        currentCoinCount = 0f;
        currentRubyCount = 0f;
        currentSapphireCount = 0f;

        title.localizedKey = "PurchaseFrame.Error on purchasing";
        // The failure reason itself is used as the localization key for the body.
        body.localizedKey = failureReason;
    }

    public void PurchaseComplete()
    {
        // Subtracting a negative z moves the spawn point 0.1 units along +z from the Done button.
        Vector3 spawnLoc = doneButton.transform.position - new Vector3( 0f, 0f, -0.1f );
        PPCurrencySpawner spawner = GameObject.FindWithTag( "CoinLayer" ).GetComponent<PPCurrencySpawner>();
        // Number of currency kinds that will spawn; a gems purchase gives 0 + 1 + 1 = 2.
        int count = ( coinCount > 0f ? 1 : 0) + ( rubyCount > 0 ? 1 : 0 ) + ( sapphireCount > 0 ? 1 : 0 );
        if( coinCount > 0 )
        {
            CurrencyValueCount totalCoins = PPCurrencySpawner.CoinCountForValue( (int)coinCount );
            spawner.SpawnItem( spawnLoc, currentCoinCount, totalCoins, CurrencyType.Coin, count );
        }

        if( rubyCount > 0 )
        {
            CurrencyValueCount totalRubies = PPCurrencySpawner.GemCountForValue( rubyCount );
            spawner.SpawnItem( spawnLoc, currentRubyCount, totalRubies, CurrencyType.Ruby, count );
        }

        if( sapphireCount > 0 )
        {
            CurrencyValueCount totalSapphires = PPCurrencySpawner.GemCountForValue( sapphireCount );
            spawner.SpawnItem( spawnLoc, currentSapphireCount, totalSapphires, CurrencyType.Sapphire, count );
        }

        if ( frameCount > 0 )
        {
            CurrencyValueCount frames = new CurrencyValueCount(frameCount, 0.5f);
            spawner.SpawnFrames(spawnLoc, frames, 1f);
        }

        // Closing and the close event come after all spawns have been started.
        PPFrameManager.Instance.HideCurrent( true );
        EventManager.Instance.TriggerEvent( new PurchaseModalCloseEvent() );
    }

    //OVERRIDES
    public override void DidPressBack( )
    {
        // Back behaves like Done, so the reward animation still plays.
        PurchaseComplete();
    }
}

public class PurchaseModalCloseEvent : GameEvent 
{
};
