/*
 * Configures one cell of the daily reward scroller. SetDailyRewardData picks background, tail,
 * label color and dark mask from the day number relative to the finished days. It stores the
 * reward data and requests the "ui/dailyui" bundle, whose callback LoadRewardIcon sets the icon
 * from whatever rewardData holds when it runs.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using EnhancedUI.EnhancedScroller;
using Lanretor.AssetLoader;
public class DailyRewardItem : EnhancedScrollerCellView {

	public Text dayText;
  public Image backgroundImage;
  public Image tailImage;
  public Image rewardImage;
  public Image maskImage;
  
  private DailyRewardData rewardData;
  public void SetDailyRewardData(DailyRewardData data, int dayNumber, int finishedDays)
  {
    rewardData = data;

    Color primaryLabel = new Color(236f/255f, 93f/255f, 23f/255f, 1f);
    Color secondaryLabel = new Color(1f, 207f/255f, 105f/255f, 1f);
    Color tertiaryLabel = Color.white;
    //Configuring Backdrops
    dayText.text = string.Format(LanguageManager.Instance.GetTextValue("DailyReward.DayCount"), dayNumber);
    // Order matters: the last day as current day is tested before the plain day-30 case, or day 30
    // would never get the current background and tail. The current day is finishedDays+1; e.g.
    // with 4 finished days, day 5 gets the current panel and tail and earlier days the plain
    // panel.
    if(dayNumber == finishedDays + 1 && finishedDays == 29)
    {
      dayText.color = tertiaryLabel;
      backgroundImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_panel_last_current", typeof(Sprite));

      tailImage.gameObject.SetActive(true);
      tailImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_panel_tail_last", typeof(Sprite));
    }
    else if(dayNumber == 30)
    {
      dayText.color = tertiaryLabel;
      backgroundImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_panel_last", typeof(Sprite));

      tailImage.gameObject.SetActive(false);
    }
    else if(dayNumber == finishedDays + 1)
    {
      dayText.color = primaryLabel;
      backgroundImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_panel_current", typeof(Sprite));

      tailImage.gameObject.SetActive(true);
      tailImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_panel_tail", typeof(Sprite));
    }
    else
    {
      dayText.color = secondaryLabel;
      backgroundImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_panel_others", typeof(Sprite));
      
      tailImage.gameObject.SetActive(false);
    }
    
    //Dark Mask
    if(dayNumber > (finishedDays + 1) ) 
    {
      maskImage.gameObject.SetActive(true);
    }
    else
    {
      maskImage.gameObject.SetActive(false);
    }

    AssetLoader.Instance.LoadAssetBundle("ui/dailyui", LoadRewardIcon);
  }

  public void LoadRewardIcon(string assetBundle)
  {
    // A reward type without a branch keeps whatever sprite the recycled cell already had.
    if (rewardData.rewardType == DailyRewardType.Coin)
    {
      rewardImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_coin", typeof(Sprite));
    }
    else if (rewardData.rewardType == DailyRewardType.Ruby)
    { 
      rewardImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_ruby", typeof(Sprite));
    }
    else if (rewardData.rewardType == DailyRewardType.Sapphire)
    {
      rewardImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_sapphire", typeof(Sprite));
    }
    else if (rewardData.rewardType == DailyRewardType.Gems)
    {
      rewardImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_gems", typeof(Sprite));
    }
    else if (rewardData.rewardType == DailyRewardType.Bag)
    {
      rewardImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_bag", typeof(Sprite));
    }
    rewardImage.SetNativeSize();
  }
}
