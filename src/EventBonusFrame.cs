/*
 * Offers the player a rewarded ad in exchange for doubling the event drops, then shows the
 * outcome. SetDrops must run before the player presses watch, because it fills the ask text and
 * sets the animation's start value. DidPressWatchAd goes to WatchAdSuccess through the ad
 * callback, or straight to WatchAdFail when no ad is available. Both paths swap the ask modal for
 * the result modal. Only the success path starts the count animation and calls GameManager to
 * double the drops.
 */
using Lanretor.Monetization;
using Lanretor.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Bribedex;

public class EventBonusFrame : TalnoRa.UI.ScalingFrame
{
    public GameObject askModal;
    public GameObject resultModal;
    public SmartLocalization.Editor.LocalizedText askText;
    public SmartLocalization.Editor.LocalizedText resultText;
    public GameObject dropsPanel;
    public Text dropsQuantityText;

    private bool watchAdSuccess = false;

    /// <summary>
    /// Drop total set by SetDrops; it is the start value of the doubling animation.
    /// </summary>
    private int dropsCount;
    // Use this for initialization
    void Start()
    {
        // The frame opens on the question, and the result modal stays hidden until an ad outcome
        // arrives.
        askModal.SetActive(true);
        resultModal.SetActive(false);
    }

    public void SetDrops(int drops)
    {
        this.dropsCount = drops;
        askText.SetParameters(new string[]
        {
            drops.ToString()
        });
    }

    public void DidPressWatchAd()
    {
        if (AdManager.HasIncentivizedAds())
        {
            // The lambda runs when the ad service reports back and passes its flag on to
            // WatchAdSuccess.
            AdManager.RequestIncentivized((success) =>
            {
                this.WatchAdSuccess(success);
            });
        }else
        {
            WatchAdFail();
        }
    }

    public void WatchAdSuccess(bool success)
    {
        askModal.SetActive(false);
        resultModal.SetActive(true);
        watchAdSuccess = true;
        resultText.localizedKey = "EventBonusResult.Body";
        dropsPanel.SetActive(true);
        StartCoroutine(DoubleBonusAnimation(dropsCount, 0.5f));
        GameManager.Instance.DoubleSpecialDrops();
    }
    public void WatchAdFail()
    {
        askModal.SetActive(false);
        resultModal.SetActive(true);
        resultText.localizedKey = "BoostFrame.NoAvailable";
        dropsPanel.SetActive(false);
    }

	public override void DidPressBack () 
	{
		base.DidPressBack ();
		PPFrameManager.Instance.HideCurrent (true);
	}

    /// <summary>
    /// Counts the label up from origValue to twice origValue over totalDuration seconds of scaled
    /// time. Example: with origValue 5 and totalDuration 0.5, after 0.25 s the value is 5 + 5 × 0.5
    /// = 7.5, shown as "x 7" because the int cast truncates.
    /// </summary>
    public IEnumerator DoubleBonusAnimation(float origValue, float totalDuration)
    {
        float duration = 0f;
        var currentValue = origValue;
        while ( duration < totalDuration )
        {
            duration += Time.deltaTime;
            currentValue = origValue + origValue * ( duration / totalDuration );
            dropsQuantityText.text = "x " + ( (int) currentValue );
            yield return null;
        }
        // Sets the exact doubled value after the loop, so the last number shown does not depend on
        // frame timing.
        dropsQuantityText.text = "x " + ( (int) ( origValue * 2 ) );
    }
}
