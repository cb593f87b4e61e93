/*
 * Drives the daily reward screen. Start shows a spinning indicator with the scroller hidden, reads
 * the count of finished days and fills in the current goal text. It also starts a once-per-second
 * countdown, and the "ui/dailyui" bundle load calls back into LoadPrizeIcon for the next prize.
 * DidShow swaps the indicator for the scroller, reloads it and scrolls to the five-day block
 * holding the current day; on the first visit it scrolls there from the last cell. The class is
 * its own scroller delegate, so cell count, sizes and views all come from dailyRewardList.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using EnhancedUI.EnhancedScroller;
using Lanretor.AssetLoader;
using Bribedex;
using SmartLocalization;
using System;
using TalnoRa.Constants;
using TalnoRa.UI;
using EnhancedUI;
public class DailyRewardFrame : ScalingFrame, IEnhancedScrollerDelegate 
{
  [SerializeField] private RectTransform loadingIndicator;
  [SerializeField] private GameObject rewardItemPrefab;
  [SerializeField] private DailyTaskList dailyTaskList;
  [SerializeField] private DailyRewardList dailyRewardList;
  [SerializeField] private Text taskDescription;
  [SerializeField] private Text timeRemainingText;
  [SerializeField] private Image prizeImage;
  [SerializeField] private Text prizeText;
  [SerializeField] private Image completedStamp; 

  private Coroutine loadingRoutine;
  private SmallList<DailyRewardData> rewardDataList;
  public EnhancedScroller scroller;

  /// <summary>
  /// Number of days already completed in the streak; it is the index of the reward to earn next and
  /// is passed to every cell to mark the current day.
  /// </summary>
  private int finishedDays;
  
  private void Start()
  {
    StartIndicator();

    finishedDays = PlayerSaveData.Instance.LevelForKey("DAILY_GOAL_STREAK");

    scroller.Delegate = this;
    
    rewardDataList = new SmallList<DailyRewardData>();
    
    AssetLoader.Instance.LoadAssetBundle("ui/dailyui", LoadPrizeIcon);

    DailyTaskData dailyGoalTask = this.dailyTaskList.GetDailyTaskForKey(PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_KEY"));
    var taskString = LanguageManager.Instance.GetTextValue(dailyGoalTask.description);
    // Three cases by goal progress: nothing done shows only the target, partial progress shows
    // "progress / target", and reaching or passing the target shows the target with the completed
    // stamp; e.g. target 5 and progress 3 insert "3 / 5" into the localized text.
    if(PlayerSaveData.Instance.LevelForKey("DAILY_GOAL_PROGRESS") == 0)
    {
      taskDescription.text = string.Format( taskString, "<color=#FFFFFF>" + dailyGoalTask.quantity + "</color>");
      completedStamp.gameObject.SetActive(false);

    }
    else if(PlayerSaveData.Instance.LevelForKey("DAILY_GOAL_PROGRESS") < dailyGoalTask.quantity)
    {
      taskDescription.text = string.Format(taskString, "<color=#00FF1E>" 
                                                      + PlayerSaveData.Instance.LevelForKey("DAILY_GOAL_PROGRESS") 
                                                      + "</color><color=#FFFFFF> / " + dailyGoalTask.quantity + "</color>");
      completedStamp.gameObject.SetActive(false);
    }
    else
    {
      taskDescription.text = "<color=#5C2B46>" + string.Format(taskString, dailyGoalTask.quantity) 
                                + "</color>";
      completedStamp.gameObject.SetActive(true);
    }

    StartCoroutine(GoalTimerCountdown());
  }

  public void LoadPrizeIcon(string assetBundle)
  {
    // After 4 finished days this reads entry 4, which the list draws as day 5.
    DailyRewardData rewardData = dailyRewardList.GetRewardList()[finishedDays];
    DailyRewardType rewardType = rewardData.rewardType;
    // A reward type with no matching branch leaves prizeImage's previous sprite in place.
    if (rewardType == DailyRewardType.Coin)
    {
      prizeImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_coin", typeof(Sprite));
    }
    else if (rewardType == DailyRewardType.Ruby)
    { 
      prizeImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_ruby", typeof(Sprite));
    }
    else if (rewardType == DailyRewardType.Sapphire)
    {
      prizeImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_sapphire", typeof(Sprite));
    }
    else if (rewardType == DailyRewardType.Gems)
    {
      prizeImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_gems", typeof(Sprite));
    }
    else if (rewardType == DailyRewardType.Bag)
    {
      prizeImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>("daily_reward_bag", typeof(Sprite));
    }
    prizeImage.SetNativeSize();

    // Gems and Bag amounts are displayed at twice the stored quantity; other types show it
    // unchanged.
    if(rewardType == DailyRewardType.Gems || rewardType == DailyRewardType.Bag)
    {
      prizeText.text = Constants.FormattedCoins(rewardData.quantity*2);
    }
    else
    {
      prizeText.text = Constants.FormattedCoins(rewardData.quantity);
    }
  }

  protected override void DidShow()
  {
    base.DidShow();

    StopIndicator();

    foreach (DailyRewardData item in this.dailyRewardList.GetRewardList())
    {
        this.rewardDataList.Add(item);
    }

    scroller.ReloadData();
    
    // On the first visit the list jumps instantly to index 29, the cell drawn as day 30, and
    // ScrollToCurrentDay then animates back and stores FINAL_GOAL_SHOWN so later visits skip this.
    if(PlayerSaveData.Instance.LevelForKey("FINAL_GOAL_SHOWN") == 0)
    {
      scroller.JumpToDataIndex(29, 1f, 1f, false, EnhancedScroller.TweenType.immediate, 0f, null);
      StartCoroutine(ScrollToCurrentDay(true));
    }
    else
    {
      StartCoroutine(ScrollToCurrentDay(false));
    }

    scroller.GetComponent<ScrollRect>().horizontal = false;
  }

  /// <summary>
  /// Rounds finishedDays down to a multiple of five, e.g. 13 gives index 10. Below 25 that index is
  /// jumped to with zero offsets; from 25 on it jumps to baseDay+4 with offsets of 1, e.g. 27 gives
  /// index 29.
  /// </summary>
  IEnumerator ScrollToCurrentDay(bool animated)
  {
    int baseDay = finishedDays/5 * 5;
    if(animated)
    {
      yield return new WaitForSeconds(1.0f);
      scroller.JumpToDataIndex(baseDay, 0.0f, 0.0f, false, EnhancedScroller.TweenType.easeOutSine, 3f, null);
      PlayerSaveData.Instance.SetKeyValue("FINAL_GOAL_SHOWN", 1);
    }
    else if(baseDay < 25)
    {
      scroller.JumpToDataIndex(baseDay, 0.0f, 0.0f, false, EnhancedScroller.TweenType.immediate, 0f, null);
    }
    else
    {
      scroller.JumpToDataIndex(baseDay+4, 1f, 1f, false, EnhancedScroller.TweenType.immediate, 0f, null);
    }
  }

  /// <summary>
  /// Hides this frame, shows the frame FrameFromTop(1) returns, and hides the blur only when the
  /// BlurBackground object exists and has a BlurShaderPanel.
  /// </summary>
  public override void DidPressBack()
  {
    base.DidPressBack();
		
		PPFrameManager.Instance.HideCurrent(true);
		PPFrameManager.Instance.FrameFromTop(1).Show(true);

		GameObject backgroundObject = GameObject.FindGameObjectWithTag("BlurBackground");
		if (null != backgroundObject && null != backgroundObject.GetComponent<BlurShaderPanel>())
		{
			backgroundObject.GetComponent<BlurShaderPanel>().HideBlur(true);
		}
  }

  /// <summary>
  /// Any running rotation is stopped first so repeated calls never leave two coroutines turning the
  /// indicator.
  /// </summary>
  protected void StartIndicator()
  {
    if(loadingRoutine != null)
    {
      StopCoroutine(loadingRoutine);
    }

    loadingIndicator.gameObject.SetActive(true);
    loadingRoutine = StartCoroutine(Actions.RotateAroundAxis<RectTransform>(loadingIndicator, new Vector3(0f, 0f, -1f), 500f, 9.999999E+06f, null));

	scroller.gameObject.SetActive(false);
  }

  protected void StopIndicator()
  {
    if (loadingRoutine != null)
    {
      StopCoroutine(loadingRoutine);
			
      loadingRoutine = null;
    }
    loadingIndicator.gameObject.SetActive(false);
    scroller.gameObject.SetActive(true);
  }

  /// <summary>
  /// DAILY_GOAL_START is re-read every second. Remaining time is start plus one day minus now, with
  /// hours from TotalHours; e.g. start 10:00 and now 15:30:05 the same day shows 18:29:55.
  /// </summary>
  public IEnumerator GoalTimerCountdown()
  {
    while(true)
    {
      DateTime goalTimestamp = DateTime.Parse(
        PlayerSaveData.Instance.GetStringValueForKey("DAILY_GOAL_START")
      );

      TimeSpan timeRemaining = goalTimestamp.AddDays(1) - DateTime.Now;

      timeRemainingText.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                              (int) timeRemaining.TotalHours,
                                              timeRemaining.Minutes,
                                              timeRemaining.Seconds);
      
      yield return new WaitForSeconds(1);
    }
  }

	#region IEnhancedScrollerDelegate implementation

  public int GetNumberOfCells(EnhancedScroller scroller)
  {
    return this.dailyRewardList.GetRewardList().Length;
  }
  public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
  {
    if(this.dailyRewardList.GetRewardList()[dataIndex].rewardType == DailyRewardType.Gems || this.dailyRewardList.GetRewardList()[dataIndex].rewardType == DailyRewardType.Bag)
    {
      return 160f;
    }
    else
    {
      return 115f;
    }
  }
  /// <summary>
  /// The scroller supplies a recycled or new cell from rewardItemPrefab, numbered dataIndex+1 so
  /// data index 0 is day 1.
  /// </summary>
  public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
  {
    DailyRewardItem dailyRewardItem = scroller.GetCellView(rewardItemPrefab.GetComponent<EnhancedScrollerCellView>()) as DailyRewardItem;
    dailyRewardItem.SetDailyRewardData(this.dailyRewardList.GetRewardList()[dataIndex], dataIndex+1, finishedDays);
    return dailyRewardItem;
  }

  #endregion
}
