/*
 * End-of-day results screen. SetData fills the texts from a DataTable and caches earnings, tips,
 * previous balance and boost. Once shown, ShowEmblems animates these through
 * EvalFrameRow.ChangeValue, adds a bonus for each finished daily task and doubles earnings and
 * tips when boosted, while victory audio plays and then loops. The shown* fields track what each
 * row displays, so every animation starts where the last ended.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;
using System.Collections;
using TalnoRa.Constants;
using Lanretor.AssetLoader;

public class EvalFrame : Lanretor.UI.FadeInFrame
{
	[SerializeField]
	private Text levelText;

	[SerializeField]
    private Text dayText;

	[SerializeField]
	private EvalDescriptionBox customerBox;

	[SerializeField]
	private EvalDescriptionBox cookedBox;

	[SerializeField]
	private EvalFrameRow earningsRow;

	[SerializeField]
	private EvalFrameRow tipsRow;

	[SerializeField]
	private EvalFrameRow balanceRow;

	[SerializeField]
	private EmblemHandler emblemHandler;

	[SerializeField]
	private AudioSource audioSource;

	[SerializeField]
	private AudioClip victoryAudio;

	[SerializeField]
	private AudioClip loopAudio;

	[SerializeField]
	private List<AssetPlacer> placers;

	private DataTable _data;

	private float shownEarnings;
	private float shownTips;
	private float shownBalance;
	private float boostCoins;

	public void SetData(DataTable data)
	{
		this._data = data;

		// Calculate Chapter & Star

		float currentMastery = data.FloatForKey("LEVEL_MASTERY");
		// Mastery times five splits into a whole star count and the fraction toward the next; e.g.
		// 0.46 gives 2.3, so star 2 and progress about 0.3.
		float normalizedMastery = currentMastery * 5f;

		int star = (int)normalizedMastery;
		float chapterProgress = normalizedMastery - star;

		this.shownEarnings = data.FloatForKey("EARNINGS_KEY");
		this.shownTips = data.FloatForKey("TIPS_KEY");
		this.shownBalance = data.FloatForKey("PREV_BALANCE_KEY");
		this.boostCoins = data.FloatForKey("BOOST_KEY");

		// Content

		this.customerBox.SetValues(null,
								   "Served", data.IntForKey("CUSTOMERS_HAPPY_KEY").ToString(),
								   "Lost", data.IntForKey("CUSTOMERS_ANGRY_KEY").ToString());

        this.cookedBox.SetValues(null,
								 "Served", data.IntForKey("GOODS_SOLD").ToString(),
								 "Wasted", data.IntForKey("GOODS_WASTED").ToString());

		this.earningsRow.SetValues("Earnings", shownEarnings.ToString(), null);
		this.tipsRow.SetValues("Tips", shownTips.ToString(), null);
		this.balanceRow.SetValues("Current Balance", shownBalance.ToString(), null);

		levelText.text = SmartLocalization.LanguageManager.Instance.GetTextValue(data.StringForKey("LEVEL_NAME_KEY"));

        string subtitle = string.Format(
            SmartLocalization.LanguageManager.Instance.GetTextValue("Eval.DayCompleted"),
            PlayerSaveData.Instance.GetDaysForCurrentVenue()
        );

        dayText.text = subtitle;
		
		foreach (var placer in placers)
		{
			placer.ReplaceAssets(null);
		}
	}

	public IEnumerator ShowEmblems()
	{
		// Balance first grows by earnings plus tips, e.g. 500 with earnings 100 and tips 20 goes
		// to 620.
		balanceRow.ChangeValue(shownBalance, shownEarnings + shownTips, 0.6f);
		shownBalance += shownEarnings + shownTips;

		bool emblemsLoaded = emblemHandler.EmblemsLoaded();

		// Waits one frame at a time until every emblem has loaded, since showing one needs its
		// animation object.
		while (!emblemsLoaded)
		{
			emblemsLoaded = emblemHandler.EmblemsLoaded();
			yield return null;
		}

        // index counts emblems shown and picks the sound, so the second emblem shown uses the
        // second clip whichever task it belongs to; it reaches 3 only when all three tasks are
        // done.
        int index = 0;
		int bonus = GameManager.Instance.GetBonusPerEmblem();

        if (_data.IntForKey("DAILY_TASK_1") == 1)
        {
            emblemHandler.ShowEmblem("all_served", index++);

            earningsRow.ChangeValue(shownEarnings, bonus, 0.5f);
            shownEarnings += bonus;

            balanceRow.ChangeValue(shownBalance, bonus, 0.5f);
            shownBalance += bonus;

			yield return new WaitForSeconds(0.6f);
        }

        if (_data.IntForKey("DAILY_TASK_2") == 1)
        {
			emblemHandler.ShowEmblem("all_happy", index++);

			earningsRow.ChangeValue(shownEarnings, bonus, 0.5f);
            shownEarnings += bonus;

            balanceRow.ChangeValue(shownBalance, bonus, 0.5f);
            shownBalance += bonus;

			yield return new WaitForSeconds(0.6f);
        }

        if (_data.IntForKey("DAILY_TASK_3") == 1)
        {
            emblemHandler.ShowEmblem("no_wasted", index++);

			earningsRow.ChangeValue(shownEarnings, bonus, 0.5f);
            shownEarnings += bonus;

            balanceRow.ChangeValue(shownBalance, bonus, 0.5f);
            shownBalance += bonus;

			yield return new WaitForSeconds(0.6f);
        }

		if (index == 3)
		{
            emblemHandler.AllTriggered();
		}

		// Balance takes earnings plus tips before they are doubled; continuing with bonus 10 and
		// two tasks done, balance 640 gains 120+20 to reach 780, earnings go from 120 to 240 and
		// tips from 20 to 40.
		if (boostCoins > 0f)
		{
			balanceRow.ChangeValue(shownBalance, shownEarnings + shownTips, 0.5f);
			shownBalance += shownEarnings + shownTips;

			earningsRow.ChangeValue(shownEarnings, shownEarnings, 0.5f);
			shownEarnings += shownEarnings;

			tipsRow.ChangeValue(shownTips, shownTips, 0.5f);
			shownTips += shownTips;

			earningsRow.ChangeTitle("Eval.EarningsX2");
			tipsRow.ChangeTitle("Eval.TipsX2");

			yield return new WaitForSeconds(0.6f);
		}

        emblemHandler.HideEmblemDescriptions();

        dayText.GetComponent<Animator>().SetTrigger("ShowLabel");
	}
	#region implemented abstract members of BasicFrame

	public override void DidPressBack()
	{
		PPFrameManager.Instance.HideCurrent(true);
        PPFrameManager.Instance.NavigateToScene("MapScene");
		Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("DID_PRESS_RESULT_SHOP"));
	}

	#endregion


	/// <summary>
	/// The audio coroutine starts before the base show logic; the emblem sequence starts once the
	/// frame has shown.
	/// </summary>
	protected override	void WillShow ()
	{
		StartCoroutine(PlayVictoryAudio());
        base.WillShow ();
	}

	protected override void DidShow ()
	{
        StartCoroutine(ShowEmblems());
		base.DidShow ();
	}

    /// <summary>
    /// Plays the victory clip once, waits for its length, then loops the second clip on the same
    /// source.
    /// </summary>
    public IEnumerator PlayVictoryAudio()
    {
        audioSource.clip = victoryAudio;
        audioSource.loop = false;
        AudioManager.PlaySFX(audioSource);

        yield return new WaitForSeconds(audioSource.clip.length);

        audioSource.clip = loopAudio;
        audioSource.loop = true;
        audioSource.Play();
    }
}
