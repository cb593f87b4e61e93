/*
 * Shows the daily reward earned for the current goal streak and grants it as soon as the frame
 * starts. It then offers an incentivized ad that grants the same amount again. Start picks the
 * reward by streak, records the balances before the grant, credits the reward and saves, then
 * loads the prize icon asynchronously through LoadPrizeIcon and starts the goal countdown.
 * WatchAdSuccess credits a second copy, doubles the per-currency counts and animates the text from
 * the base quantity to twice that. ReceiveReward reads those counts and the recorded balances to
 * spawn the fly-in currency, so calling it after the ad shows the doubled amount.
 */
using System;
using TalnoRa.UI;
using TalnoRa.Constants;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Lanretor.AssetLoader;
using Bribedex;
using SmartLocalization;

public class DailyRewardCompleteFrame : ScalingFrame
{
    [SerializeField]
    private Image rewardImage;
    [SerializeField]
    private Text rewardText;
    [SerializeField]
    private Transform rewardOrigin;

    [SerializeField]
    private DailyTaskList dailyTaskList;
    [SerializeField]
    private DailyRewardList dailyRewardList;

    [SerializeField]
    private Text taskDescription;
    [SerializeField]
    private Text timeRemainingText;
    [SerializeField]
    private GameObject watchVideoButton, getRewardsButton;
    [SerializeField]
    private GameObject noAdsAvailableModal;

    private DailyRewardData rewardData;
    private DailyRewardType rewardType;
    private int rewardDay;

    /// <summary>
    /// Amounts of each currency this reward grants; zero means that currency is not part of it.
    /// Gems and Bag rewards set both the ruby and sapphire counts, and WatchAdSuccess doubles all
    /// three after granting the extra copy.
    /// </summary>
    private int coinCount = 0;
    private int rubyCount = 0;
    private int sapphireCount = 0;

    /// <summary>
    /// Balances read just before the first grant in Start. ReceiveReward uses them as the starting
    /// value of the fly-in, and they are not updated after the ad grant.
    /// </summary>
    private float currentCoinCount;
    private float currentRubyCount;
    private float currentSapphireCount;
    
    private void Start()
    {
        // The saved streak is used directly as a zero-based index into the reward list, so a
        // streak of 0 selects the first entry.
        rewardDay = PlayerSaveData.Instance.LevelForKey("DAILY_GOAL_STREAK");
     
        rewardData = dailyRewardList.GetRewardList()[rewardDay];
        rewardType = rewardData.rewardType;

        if (rewardType == DailyRewardType.Coin)
        {
            string arrived = string.Format(LanguageManager.Instance.GetTextValue("DailyReward.Earned_Coins"), Constants.FormattedCoins(rewardData.quantity));
            rewardText.text = arrived;

            coinCount = rewardData.quantity;
        }
        else if (rewardType == DailyRewardType.Ruby)
        {
            string arrived = string.Format(LanguageManager.Instance.GetTextValue("DailyReward.Earned_Rubies"), rewardData.quantity);
            rewardText.text = arrived;
            
            rubyCount = rewardData.quantity;
        }
        else if (rewardType == DailyRewardType.Sapphire)
        {
            string arrived = string.Format(LanguageManager.Instance.GetTextValue("DailyReward.Earned_Sapphires"), rewardData.quantity);
            rewardText.text = arrived;

            sapphireCount = rewardData.quantity;
        }
        else if (rewardType == DailyRewardType.Gems)
        {
            // The quantity is passed twice so a two-placeholder template shows the same amount for
            // rubies and sapphires.
            string arrived = string.Format(LanguageManager.Instance.GetTextValue("DailyReward.Earned_Gems"), rewardData.quantity, rewardData.quantity);
            rewardText.text = arrived;

            rubyCount = rewardData.quantity;
            sapphireCount = rewardData.quantity;
        }
        else if (rewardType == DailyRewardType.Bag) // These need two values
        { 
            string arrived = string.Format(LanguageManager.Instance.GetTextValue("DailyReward.Earned_Gems"), rewardData.quantity, rewardData.quantity);
            rewardText.text = arrived;

            rubyCount = rewardData.quantity;
            sapphireCount = rewardData.quantity;
        }

        // Each balance is read before its credit so the later fly-in starts from the old total.
        // For example, 200 coins plus a 50-coin reward records 200 and leaves 250 in the save.
        if (coinCount > 0)
        {
            currentCoinCount = PlayerSaveData.Instance.CurrentCoins;
            PlayerSaveData.Instance.EarnCoins(coinCount);
        }
        if (rubyCount > 0)
        {
            currentRubyCount = PlayerSaveData.Instance.CurrentRubies;
            PlayerSaveData.Instance.EarnRubyGems(rubyCount);
        }
        if (sapphireCount > 0)
        {
            currentSapphireCount = PlayerSaveData.Instance.CurrentSapphires;
            PlayerSaveData.Instance.EarnSapphireGems(sapphireCount);
        }
        
        // Persists the credited amounts immediately, before any button is pressed.
        PlayerManager.Instance.Save();

        // LoadPrizeIcon runs as the load callback, and its sprite lookups depend on this bundle.
        AssetLoader.Instance.LoadAssetBundle("ui/dailyui", LoadPrizeIcon);

        DailyTaskData task = dailyTaskList.GetDailyTaskForKey(PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_KEY"));
        taskDescription.text = string.Format(LanguageManager.Instance.GetTextValue(task.description), task.quantity);
        
        // Runs until the frame's GameObject is disabled or destroyed, since Unity stops coroutines
        // at that point.
        StartCoroutine(GoalTimerCountdown());

        // Sets the initial button state: only the ad button shows until WatchAdSuccess swaps it
        // for the collect button.
        noAdsAvailableModal.SetActive(false);
        watchVideoButton.SetActive(true);
        getRewardsButton.SetActive(false);
    }

    /// <summary>
    /// The bundle name argument is not read. The sprite is chosen by rewardType, which Start
    /// assigns before requesting the bundle.
    /// </summary>
    public void LoadPrizeIcon(string assetBundle)
    {
        if (rewardType == DailyRewardType.Coin)
        {
            rewardImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_coin", typeof(Sprite));
        }
        else if (rewardType == DailyRewardType.Ruby)
        {
            rewardImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_ruby", typeof(Sprite));
        }
        else if (rewardType == DailyRewardType.Sapphire)
        {
            rewardImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_sapphire", typeof(Sprite));
        }
        else if (rewardType == DailyRewardType.Gems)
        {
            rewardImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_gems", typeof(Sprite));
        }
        else if (rewardType == DailyRewardType.Bag)
        {
            rewardImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_bag", typeof(Sprite));   
        }

        // Resizes the Image to the chosen sprite's own pixel size.
        rewardImage.SetNativeSize();       
    }

    /// <summary>
    /// Award coin and gem fly-in animation.
    /// </summary>
    public void ReceiveReward()
    {
        //Get spawnPoint
        Vector3 spawnPoint = rewardOrigin.position;
        // The spawner lives on the object tagged CoinLayer, outside this frame.
        PPCurrencySpawner spawner = GameObject.FindWithTag("CoinLayer").GetComponent<PPCurrencySpawner>();
        if (coinCount > 0)
        {
            // Converts the granted amount into a CurrencyValueCount for the spawner; coins and
            // gems use separate conversions.
            CurrencyValueCount countObject = PPCurrencySpawner.CoinCountForValue(coinCount);
            spawner.SpawnItem(spawnPoint, currentCoinCount, countObject, CurrencyType.Coin);
        }
        if (rubyCount > 0)
        {
            CurrencyValueCount countObject = PPCurrencySpawner.GemCountForValue(rubyCount);
            spawner.SpawnItem(spawnPoint, currentRubyCount, countObject, CurrencyType.Ruby);
        }
        if (sapphireCount > 0)
        {
            CurrencyValueCount countObject = PPCurrencySpawner.GemCountForValue(sapphireCount);
            spawner.SpawnItem(spawnPoint, currentSapphireCount, countObject, CurrencyType.Sapphire);
        }
    }

    /// <summary>
    /// Countdown till new daily reward appears.
    /// </summary>
    public IEnumerator GoalTimerCountdown()
    {
        while (true)
        {
            // Re-read and parsed on every tick, so a changed DAILY_GOAL_START takes effect within
            // a second. The deadline is exactly one day after that start.
            DateTime goalTimestamp = DateTime.Parse(PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_START"));
            TimeSpan timeRemaining = goalTimestamp.AddDays(1) - DateTime.Now;
            // TotalHours is truncated to int for the hour field. For example, a start at 08:00 and
            // now 20:30:15 leave 11h29m45s, shown as 11:29:45.
            timeRemainingText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)(timeRemaining.TotalHours), timeRemaining.Minutes, timeRemaining.Seconds);
            
            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Return to Daily Goals frame.
    /// </summary>
    public override void DidPressBack()
    {
        base.DidPressBack();
        PPFrameManager.Instance.HideCurrent();
        // After hiding this frame, shows the frame that FrameFromTop(1) returns, then clears the
        // blur if a BlurShaderPanel exists.
        PPFrameManager.Instance.FrameFromTop(1).Show();

        GameObject go = GameObject.FindGameObjectWithTag("BlurBackground");
        if(go != null && go.GetComponent<BlurShaderPanel>() != null)
        {
            go.GetComponent<BlurShaderPanel>().HideBlur();
        }
    }

    /// <summary>
    /// Attempt to show ad and double the current reward.
    /// </summary>
    public void DidPressWatchAd()
    {
        // With no incentivized ad ready, the modal is shown instead and no reward changes.
        if (AdManager.HasIncentivizedAds())
        {
        	AdManager.RequestIncentivized(WatchAdSuccess);
        }
        else
        {
            noAdsAvailableModal.SetActive(true);	
        }
    }

    /// <summary>
    /// Press OKAY for No Ads Available modal.
    /// </summary>
    public void DidPressModalClose()
    {
        noAdsAvailableModal.SetActive(false);
    }

    /// <summary>
    /// After watching incentivized ad, double reward for all viewers.
    /// </summary>
    /// <param name="success">Provided by ad SDK. Must be pop 1 ad 1 watch for watching to count.</param>
	public void WatchAdSuccess(bool success)
	{
        // Swaps the ad button for the collect button, so the ad cannot be requested again from
        // this frame.
        watchVideoButton.SetActive(false);
        getRewardsButton.SetActive(true);

        // Credits a second copy of the base counts, so the total granted is twice
        // rewardData.quantity for each currency.
        if (coinCount > 0)
        {
            PlayerSaveData.Instance.EarnCoins(coinCount);
        }
        if (rubyCount > 0)
        {
            PlayerSaveData.Instance.EarnRubyGems(rubyCount);
        }
        if (sapphireCount > 0)
        {
            PlayerSaveData.Instance.EarnSapphireGems(sapphireCount);
        }

        // Doubled after crediting so ReceiveReward spawns the combined amount. For example, 50
        // coins becomes 100, starting from the balance recorded in Start.
        coinCount *= 2;
        rubyCount *= 2;
        sapphireCount *= 2;

        if (rewardType == DailyRewardType.Coin)
        {
            string arrived = LanguageManager.Instance.GetTextValue("DailyReward.Earned_Coins");
            // Counts the text from quantity up to twice quantity over 2 seconds. The raw template
            // is passed so each frame fills in the current value; coins show here as plain
            // integers rather than the formatted figure used in Start.
            StartCoroutine(DoubleRewardsAnimation(rewardData.quantity, rewardData.quantity, 2f, arrived, false));
        }
        else if (rewardType == DailyRewardType.Ruby)
        {
            string arrived = LanguageManager.Instance.GetTextValue("DailyReward.Earned_Rubies");
            StartCoroutine(DoubleRewardsAnimation(rewardData.quantity, rewardData.quantity, 2f, arrived, false));
        }
        else if (rewardType == DailyRewardType.Sapphire)
        {
            string arrived = LanguageManager.Instance.GetTextValue("DailyReward.Earned_Sapphires");
            StartCoroutine(DoubleRewardsAnimation(rewardData.quantity, rewardData.quantity, 2f, arrived, false));
        }
        else if (rewardType == DailyRewardType.Gems || rewardType == DailyRewardType.Bag)//These need two values
        {
            string arrived = LanguageManager.Instance.GetTextValue("DailyReward.Earned_Gems");
            StartCoroutine(DoubleRewardsAnimation(rewardData.quantity, rewardData.quantity, 2f, arrived, true));
        }

        // Persists the extra credit.
        PlayerManager.Instance.Save();
	}

    /// <summary>
    /// Count up for currency when doubled. Once complete, set text to fina value
    /// </summary>
    /// <param name="origValue">Total before doubling value.</param>
    /// <param name="addValue">Amount of currency added by doubling.</param>
    /// <param name="totalDuration">How long to count up.</param>
    /// <param name="templateText">Text formmatted in current language.</param>
    /// <param name="useTwoParams">True for Gem display.</param>
    public IEnumerator DoubleRewardsAnimation(float origValue, float addValue, float totalDuration, string templateText, bool useTwoParams)
    {
        float duration = totalDuration;
        // A zero or negative duration skips the loop and jumps straight to the final text.
        if (duration > 0)
        {
            // Multiplying by 1/duration turns elapsed time into 0..1 progress. For example, with
            // duration 2 and i = 1 progress is 0.5, so 50 plus 50 shows 75.
            float durationMult = 1.0f / duration;

            // i accumulates frame time, so the count takes about duration seconds at any frame
            // rate.
            for (float i = 0.0f; i < duration; i += Time.deltaTime)
            {
                float progress = Mathf.Clamp(i * durationMult, 0.0f, 1.0f);
                float valueTemp = Mathf.Lerp(origValue, origValue + addValue, progress);
                if (useTwoParams)
                {
                    rewardText.text = string.Format(templateText, (int)(valueTemp), (int)(valueTemp));
                }
                else
                {
                    rewardText.text = string.Format(templateText, (int)(valueTemp));
                }

                // Yields one frame between text updates.
                yield return null;
            }
        }

        // Set after the loop because the last iteration's progress is below 1, so the text would
        // otherwise stop short of the total.
        float finalValue = origValue + addValue;

        if (useTwoParams)
        {
            rewardText.text = string.Format(templateText, (int)(finalValue), (int)(finalValue));
        }
        else
        {
            rewardText.text = string.Format(templateText, (int)(finalValue));
        }
    }
}
