/*
 * Pregame banner that fills in the level name, day number and goal from a level DataTable, then
 * hides two seconds after being shown.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using TalnoRa.UI;
using Lanretor.AssetLoader;

using System.Collections;
using System.Collections.Generic;

public class PregameFrame : ScalingFrame
{
	[SerializeField]
	private Text levelText;

	[SerializeField]
	private Text dayText;

	[SerializeField]
	private Text goalText;

    [SerializeField]
    private AudioSource audioSource;

    [SerializeField]
    private AudioClip dayStartAudio;

    [SerializeField]
    private ImageAssetPlacer assetPlacer;

    protected override void DidShow()
    {
        base.DidShow();
        // HideCurrent hides whichever frame is current after two seconds, not necessarily this
        // one.
        StartCoroutine(HideInDuration(2f));
    }

    private IEnumerator HideInDuration(float duration)
    {
        yield return new WaitForSeconds(duration);
        PPFrameManager.Instance.HideCurrent(true);
    }

    public void SetData(DataTable table)
    {
        string nameCopy = LanguageManager.Instance.GetTextValue(table.StringForKey("LEVEL_NAME_KEY"));
        levelText.text = nameCopy;

        // The shown day is the stored count plus one; with 0 days played, "1" is inserted into the
        // localized format.
        string dayCopy = string.Format(LanguageManager.Instance.GetTextValue("Pregame.DayCount"), "" + (PlayerSaveData.Instance.GetDaysForCurrentVenue() + 1));
        dayText.text = dayCopy;

        // A target of exactly 1 shows the boss message; any other target goes into the customers
        // format, for example 12 becomes "12".
        if (table.IntForKey("TARGET_CUSTOMERS") == 1)
        {
            string goalCopy = LanguageManager.Instance.GetTextValue("Pregame.ServeBoss");
            goalText.text = goalCopy;
        }
        else
        {
            string goalCopy = string.Format(LanguageManager.Instance.GetTextValue("Pregame.ServeCustomers"), "" + table.IntForKey("TARGET_CUSTOMERS"));
            goalText.text = goalCopy;
        }

        assetPlacer.ReplaceAssets(null);
	}
}
