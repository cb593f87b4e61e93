/*
 * Controls one venue label on the map. It sets the localized name, shows a progress bar with a
 * percentage or a completion star, and handles the boost and lock buttons. Progress is two-step:
 * SetProgressValues stores the old and new values and shows the old one, then OnLabelShow animates
 * to the new one. Crossing 1.0 during that animation triggers the venue's sparks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BitStrap;
using Bribedex;
using TalnoRa.Constants;
using SmartLocalization.Editor;

public class MapVenueLabel : MonoBehaviour 
{
	public LocalizedText mapLabel;
	public LocalizedText mapLabelBoosted;
	public Text progressText;
	public GameObject progressStar;
	public Image progressFill;
	public Outline progressOutline;
	public Image boostIcon;
	public Text boostQtyText;
	public LocalizedText boostQtyLabel;
	public Image lockImageActive;
	public Image lockImageInactive;
	public GameObject eventBubble;

	[SerializeField]
	private AudioSource audioSource;
	[SerializeField]
	private AudioClip boostSound;

	public MapVenue mapVenue;

	private float oldProgress = 0.0f;
	private float newProgress = 0.0f;

	public void SetText(string title)
	{
		// Both labels use the same "VenueName." key built from the title.
		mapLabel.localizedKey = "VenueName." + title;
		mapLabelBoosted.localizedKey = "VenueName." + title;
	}

	void Start()
	{
	}

	public void SetProgressValues(float oldProgress, float newProgress)
	{
		this.oldProgress = oldProgress;
		this.newProgress = newProgress;

		SetProgress (oldProgress);
	}

	public void SetProgress(float progress)
	{
		// At 1.0 or above the percentage is replaced by a star and the bar is recoloured. Below
		// 1.0 the text shows the truncated percent, so 0.456 gives 45.
		if (progress >= 1.0f) 
		{
			progressStar.gameObject.SetActive(true);
			progressText.gameObject.SetActive(false);

			progressFill.color = new Color(0.0f, 0.59f, 1.0f);
			progressOutline.effectColor = new Color(0.56f, 1.0f, 1.0f);

			progressFill.fillAmount = progress;
		} 
		else 
		{
			progressStar.gameObject.SetActive(false);
			progressText.gameObject.SetActive(true);
			progressText.text = Constants.FormattedCoins((int)(progress * 100.0f)) + "%";
			progressFill.fillAmount = progress;
		}
	}

	public IEnumerator AnimateProgress(float oldProgress, float newProgress, float duration)
	{
		float currentTime = 0.0f;

		while (currentTime < duration) 
		{
			currentTime += Time.deltaTime;

			// Linear interpolation. From 0.2 to 0.8 over 0.5 s, the value is 0.5 after 0.25 s. The
			// last frame may pass newProgress before the final SetProgress corrects it.
			float progress = oldProgress + (newProgress - oldProgress) * (currentTime / duration);
			SetProgress (progress);
			yield return null;
		}

		SetProgress (newProgress);

		// Sparks fire only when this animation carries progress from below 1.0 to 1.0 or above,
		// not when it was already complete.
		if (oldProgress < 1.0f && newProgress >= 1.0f) {
			mapVenue.AnimateSparks ();
		}
	}

	public void OnLabelShow()
	{
		StartCoroutine (AnimateProgress (oldProgress, newProgress, 0.5f));
	}

	public void OnPressBoost()
	{		
		// This acts only while the frame manager's current frame is the map frame. It hides the
		// frame at position 1 from the top, opens the watch-ad flow for this venue, and darkens
		// the tagged blur background if one exists.
		if (PPFrameManager.Instance.CurrentFrame != null && PPFrameManager.Instance.CurrentFrame.Identifier == "MAPFRAME") {

			PPFrameManager.Instance.FrameFromTop (1).Hide (true);		
			PPFrameManager.Instance.ShowWatchAd (mapVenue.venueIndex);

			GameObject backgroundObj = GameObject.FindGameObjectWithTag ("BlurBackground");

			if (backgroundObj != null && backgroundObj.GetComponent<BlurShaderPanel>() != null) {
				backgroundObj.GetComponent<BlurShaderPanel> ().ShowBlur ();
			}
		}
	}

	public void SetBoostQuantity(int boostCount)
	{
		boostQtyText.text = boostCount.ToString ();
		// The plural key is used only above 1, so counts of 0 and 1 use the singular key.
		boostQtyLabel.localizedKey = boostCount > 1 ? "MapFrame.Boosts" : "MapFrame.Boost";
	}

	public void ShowBoostedAnimation()
	{
		mapVenue.VenueBoosted ();

		audioSource.clip = boostSound;
		AudioManager.PlaySFX (audioSource);
	}

	public void DidPressLabel()
	{
		if (PPFrameManager.Instance.CurrentFrame != null && PPFrameManager.Instance.CurrentFrame.Identifier == "MAPFRAME") {
			mapVenue.DidPressVenue ();
		}
	}

	public void SetLockImage(bool active)
	{
		// Each call hides one of the two lock images and never shows either.
		if (active) {
			lockImageInactive.gameObject.SetActive (false);
		} else {
			lockImageActive.gameObject.SetActive (false);
		}
	}

	public void OnLockRemove()
	{
		mapVenue.LockRemoved ();
	}

	public void SetEventDropLocation(bool location)
	{
		eventBubble.SetActive (location);
	}
}
