using UnityEngine;
using System.Collections;
using System;
using TalnoRa.Constants;
using UnityEngine.UI;
using Bribedex;

/// <summary>
/// EventManager notification for refreshing soft/hard currency within the CoinFrame.
/// </summary>
public class RefreshCurrencyEvent : GameEvent
{
	
}

/// <summary>
/// EventManager notification for when the CoinFrame is shown.
/// </summary>
public class CoinFrameShownEvent : GameEvent
{

}

namespace TalnoRa.UI
{
    /// <summary>
    /// HUD Frame that appears on screens if only Coins or Coins + Gems are shown.
    /// </summary>
    public class CoinFrame : Lanretor.UI.MovingFrame
    {
        /// <summary>
        /// UI Element displayed when player has NOT removed ads yet.
        /// </summary>
        public GameObject removeAdsBanner;
        /// <summary>
        /// Event Chest icon, hidden once the event ends or the loot is purchased.
        /// </summary>
	    public GameObject eventChestIcon;
		public Text eventTimerText;

		/// <summary>
		/// Rolling routine to countdown to end of event.
		/// </summary>
        private Coroutine timerRoutine;

        /// <summary>
        /// UI Element for displaying coins.
        /// </summary>
        public ShopMoneyBar coinsBar;
        /// <summary>
        /// UI Element for displaying rubies.
        /// </summary>
		public ShopMoneyBar rubyBar;
        /// <summary>
        /// UI Element for displaying sapphires.
        /// </summary>
		public ShopMoneyBar sapphireBar;
        /// <summary>
        /// UI Element for displaying event drops.
        /// </summary>
		public ShopMoneyBar eventDropsBar;

		/// <summary>
		/// The countdown or the hidden chest has to be set up before the first focus, because Start
		/// runs once while DidFocus can run many times.
		/// </summary>
		private void Start() {
			CheckEventLootStatus();
		}

        /// <summary>
        /// Begin streaming events relevant to the Coin Frame.
        /// </summary>
        public void OnEnable() {
			// Each enable adds listeners that OnDisable takes away again, so a frame that is
			// toggled holds only one set at a time.
			EventManager.Instance.AddListener<TutorialActionEvent>(TutorialEventReceived);
			EventManager.Instance.AddListener<RefreshCurrencyEvent>(RefreshCurrency);
			EventManager.Instance.AddListener<PurchaseEventLootEvent>(DidPurchaseEventLoot);
		}

        /// <summary>
        /// Stop streaming events relevant to the Coin Frame.
        /// </summary>
        public new void OnDisable() {
			// EventManager.Instance can already be gone when the scene tears down, so this checks
			// for null before removing listeners.
			if (EventManager.Instance != null)
			{
				EventManager.Instance.RemoveListener<TutorialActionEvent>(TutorialEventReceived);
				EventManager.Instance.RemoveListener<RefreshCurrencyEvent>(RefreshCurrency);
				EventManager.Instance.RemoveListener<PurchaseEventLootEvent>(DidPurchaseEventLoot);
			}
		}

        /// <summary>
        /// Parse Tutorial event data.
        /// </summary>
        /// <param name="tutorialEvent">Data containing specific events from the tutorial.</param>
        public void TutorialEventReceived(TutorialActionEvent tutorialEvent)
		{
			if (tutorialEvent.eventKey == "EarnCoins")
			{
				string amountString = tutorialEvent.table.GetValueForKey("Amount");
				float amount;
				// A missing or unparsable "Amount" leaves amount at 0, so the player earns no
				// coins and no exception is thrown.
				float.TryParse(amountString, out amount);
				PlayerSaveData.Instance.EarnCoins(amount);
				RefreshCoinText(true);
			}
            else if(tutorialEvent.eventKey == "ShowSpringHelp")
            {
                DidPressEasterEggsInfo();                
            }
		}

        /// <summary>
        /// Show the Coin IAP frame. Allows player to purchase a currency pack with real money.
        /// </summary>
        public void DidPressCoins()
        {
            // If offers frame expanded, close it out
            if (PPFrameManager.Instance.CurrentFrame.Identifier == "OFFERSFRAME")
            {
                // The offers frame sits on top of another frame, so HideCurrent is called twice to
                // close both before the IAP frame opens.
                PPFrameManager.Instance.HideCurrent();
                PPFrameManager.Instance.HideCurrent();
                PPFrameManager.Instance.ShowInAppCoins();
            }
            // Otherwise, do nothing if in the frame already
            else if(PPFrameManager.Instance.CurrentFrame.Identifier == "INAPPFRAME" && PPFrameManager.Instance.CurrentFrame.subId == "INAPPFRAMECOINS")
            {
                // Returning here also skips the blur, since the blur is already shown while this
                // frame is open.
                return;
            }
            // Otherwise, close the currently open frame
            else if(PPFrameManager.Instance.CurrentFrame.Identifier == "MAPFRAME")
            {
                // The map frame stays open under the IAP frame and is not hidden.
                PPFrameManager.Instance.ShowInAppCoins();
            }
            else
            {
                PPFrameManager.Instance.HideCurrent();
                PPFrameManager.Instance.ShowInAppCoins();
            }

            GameObject go = GameObject.FindGameObjectWithTag("BlurBackground");
            if (go != null && go.GetComponent<BlurShaderPanel>() != null)
            {
                go.GetComponent<BlurShaderPanel>().ShowBlur(true);
            }
        }

        /// <summary>
        /// Show the Gem IAP frame. Allows player to purchase a currency pack with real money.
        /// </summary>
		public void DidPressGems()
        {
            // If offers frame expanded, close it out
            if (PPFrameManager.Instance.CurrentFrame.Identifier == "OFFERSFRAME")
            {
                PPFrameManager.Instance.HideCurrent();
                PPFrameManager.Instance.HideCurrent();
                PPFrameManager.Instance.ShowInAppGems();
            }
            // Otherwise, do nothing if in the frame already
            else if (PPFrameManager.Instance.CurrentFrame.Identifier == "INAPPFRAME" && PPFrameManager.Instance.CurrentFrame.subId == "INAPPFRAMEGEMS")
            {
                return;
            }
            // Otherwise, close the currently open frame
            else if (PPFrameManager.Instance.CurrentFrame.Identifier == "MAPFRAME")
            {
                PPFrameManager.Instance.ShowInAppGems();
            }
            else
            {
                PPFrameManager.Instance.HideCurrent();
                PPFrameManager.Instance.ShowInAppGems();
            }

            GameObject go = GameObject.FindGameObjectWithTag("BlurBackground");
            if (go != null && go.GetComponent<BlurShaderPanel>() != null)
            {
                go.GetComponent<BlurShaderPanel>().ShowBlur(true);
            }
        }

        /// <summary>
        /// Show the event drops info frame.
        /// </summary>
		public void DidPressEasterEggsInfo()
        {
            // If offers frame expanded, close it out
            if (PPFrameManager.Instance.CurrentFrame.Identifier == "OFFERSFRAME")
            {
                PPFrameManager.Instance.HideCurrent();
                PPFrameManager.Instance.HideCurrent();
                PPFrameManager.Instance.ShowEasterEggsInfo();
            }
            // Otherwise, do nothing if in the frame already
            else if (PPFrameManager.Instance.CurrentFrame.Identifier == "EVENTDROPSINFOFRAME")
            {
                return;
            }
            else if (PPFrameManager.Instance.CurrentFrame.Identifier == "MAPFRAME")
            {
                PPFrameManager.Instance.ShowEasterEggsInfo();
            }
            // Otherwise, close the currently open frame
            else
            {
                PPFrameManager.Instance.HideCurrent();
                PPFrameManager.Instance.ShowEasterEggsInfo();
            }

            GameObject go = GameObject.FindGameObjectWithTag("BlurBackground");
            if (go != null && go.GetComponent<BlurShaderPanel>() != null)
            {
                go.GetComponent<BlurShaderPanel>().ShowBlur(true);
            }
        }

        /// <summary>
        /// Animate in more coins.
        /// </summary>
        /// <param name="coin">Amount to add to player's current total.</param>
        public void AddAnimatedCoin(float coin)
        {
            coinsBar.DidChangeCoins(coin, true);
        }

        /// <summary>
        /// Animate in more rubies.
        /// </summary>
        /// <param name="ruby">Amount to add to player's current total.</param>
		public void AddAnimatedRuby(float ruby)
        {
			rubyBar.DidChangeCoins(ruby, true);
        }
        
        /// <summary>
        /// Animate in more sapphires.
        /// </summary>
        /// <param name="sapphire">Amount to add to player's current total.</param>
		public void AddAnimatedSapphire(float sapphire)
        {
			sapphireBar.DidChangeCoins(sapphire, true);
        }
				
		/// <summary>
		/// eventDrop is added to the bar's current total and animates in, the same as the coin,
		/// ruby and sapphire versions.
		/// </summary>
		public void AddAnimatedEventDrop(float eventDrop)
		{
			eventDropsBar.DidChangeCoins(eventDrop, true);
		}

        /// <summary>
        /// Update total coins.
        /// </summary>
        /// <param name="animated">Whether count animates up.</param>
        public void RefreshCoinText(bool animated = false)
        {
            if(coinsBar != null)
                coinsBar.DidChangeCoins(PlayerSaveData.Instance.CurrentCoins, animated);
        }

        /// <summary>
        /// Update total gems.
        /// </summary>
        /// <param name="animated">Whether count animates up.</param>
        public void RefreshGemText(bool animated = false)
        {
			if (rubyBar != null)
			{
                // Rubies are stored under the BOOSTER1_QUANTITY level key and sapphires under
                // BOOSTER2_QUANTITY.
                rubyBar.DidChangeCoins(PlayerSaveData.Instance.LevelForKey("BOOSTER1_QUANTITY"), animated);
            }
			if (sapphireBar != null)
			{
                sapphireBar.DidChangeCoins(PlayerSaveData.Instance.LevelForKey("BOOSTER2_QUANTITY"), animated);
            }
        }

		public void RefreshEventDropText( bool animated = false)
		{
            if (eventDropsBar != null)
            {
                eventDropsBar.DidChangeCoins(PlayerSaveData.Instance.CurrentChristmasGifts, animated);
            }
		}
				
        /// <summary>
        /// Show count for Coins collected during the previous day.
        /// </summary>
		public void ShowPreviousCoins()
		{
			if (coinsBar != null)
			{
				// This shows the count from before yesterday's earnings with no animation, so the
				// EarnCoinsFromVenueEvent raised in DidShow can count up from it.
				coinsBar.DidChangeCoins(PlayerSaveData.Instance.FloatForKey("PREVIOUS_DAY_COINS"), false);
			}
		}

        /// <summary>
        /// Show count for EventDrops collected during the previous day.
        /// </summary>
        public void ShowPreviousEventDrops()
        {
			if (eventDropsBar != null)
			{
				eventDropsBar.DidChangeCoins(PlayerSaveData.Instance.FloatForKey("PREVIOUS_DAY_GIFTS"), false);
			}
        }

        /// <summary>
        /// At end of transition IN, refresh the currency texts.
        /// </summary>
        public override void DidFocus()
		{
			base.DidFocus();
			RefreshGemText();

			//At end of day, animate up on next login
			if (PlayerSaveData.Instance.LevelForKey("ANIMATE_PREVIOUS_DAY_COINS") == 1)
			{
				ShowPreviousCoins();
				ShowPreviousEventDrops();
			}
			else
			{
				RefreshCoinText();
				RefreshEventDropText();
			}

			CheckEventLootStatus();
		}

        /// <summary>
        /// If event is active and un-purchased, show the chest icon.
        /// </summary>
        public void CheckEventLootStatus()
        {
            // The start time is stored on the first check, so the three-day window runs per player
            // from first sight, not from a fixed calendar date.
            if (PlayerSaveData.Instance.GetStringValueForKey("CHRISTMAS_LOOT_START") == string.Empty)
            {
                PlayerSaveData.Instance.SetStringValueForKey("CHRISTMAS_LOOT_START", DateTime.Now.ToString());
            }

            // The chest hides once it is bought or 72 hours after the stored start time. For
            // example, a start at 10:00 on day 1 ends at 10:00 on day 4.
            if (PlayerSaveData.Instance.LevelForKey("CHRISTMAS_LOOT_PURCHASED") == 1 ||
                DateTime.Parse(PlayerSaveData.Instance.GetStringValueForKey("CHRISTMAS_LOOT_START")).AddDays(3) < DateTime.Now)
            {
                eventChestIcon.SetActive(false);
            }
            else
            {
				// DidFocus calls this again, so the null check keeps a second countdown from
				// starting.
				if (timerRoutine == null)
				{
                    timerRoutine = StartCoroutine(EventTimerCountdown());
				}
            }
        }
        
        /// <summary>
        /// Countdown timer for when event ends.
        /// </summary>
        public IEnumerator EventTimerCountdown()
        {
			while (true)
			{
				DateTime eventStart = DateTime.Parse(PlayerSaveData.Instance.GetStringValueForKey("CHRISTMAS_LOOT_START"));
				TimeSpan timeRemaining = eventStart.AddDays(3) - DateTime.Now;

                // TotalHours is used so that times past a day still show, e.g. 50h 5m 9s shows as
                // "50:05:09". Once the window has ended the parts are negative, and this loop
                // never stops by itself.
                eventTimerText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(timeRemaining.TotalHours), timeRemaining.Minutes, timeRemaining.Seconds);

				yield return new WaitForSeconds(1.0f);
			}
        }

        /// <summary>
        /// Listen for event loot purchase.
        /// </summary>
        public void DidPurchaseEventLoot(PurchaseEventLootEvent purchaseEvent)
        {
            // The purchase event carries no data of its own, so the saved flag decides whether the
            // chest hides.
            if (PlayerSaveData.Instance.LevelForKey("CHRISTMAS_LOOT_PURCHASED") == 1)
            {
                eventChestIcon.SetActive(false);
            }
        }

        /// <summary>
        /// Notify listeners at end of transition IN, including previous day coin earnings.
        /// </summary>
        protected override void DidShow()
		{
			base.DidShow();
			if (PlayerSaveData.Instance.LevelForKey("ANIMATE_PREVIOUS_DAY_COINS") == 1)
			{
				// The venue earnings event fires only after the transition in finishes, so any
				// count-up plays on a visible frame.
				EventManager.Instance.TriggerEvent(new MapVenue.EarnCoinsFromVenueEvent());
            }
          
            EventManager.Instance.TriggerEvent(new CoinFrameShownEvent());
        }

        /// <summary>
        /// Ask map to show the promotion modal for Event Chest.
        /// </summary>
        public void DidPressEventChest()
        {
            if (PPFrameManager.Instance.CurrentFrame.Identifier == "MAPFRAME")
            {
                PPFrameManager.Instance.ShowEventLoot();
                
                GameObject go = GameObject.FindGameObjectWithTag("BlurBackground");
                if (go != null && go.GetComponent<BlurShaderPanel>() != null)
                {
                    go.GetComponent<BlurShaderPanel>().ShowBlur(true);
                }
            }
        }

        /// <summary>
        /// Force coin and gem currency displays to refresh.
        /// </summary>
        public void RefreshCurrency(RefreshCurrencyEvent refreshEvent)
        {
            RefreshCoinText(true);
            RefreshGemText(true);
            RefreshEventDropText(true);
        }

    }
}
