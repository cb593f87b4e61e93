/*
 * A scroller cell for one achievement. SetAchievementsData stores the data, sets the localized
 * keys, starts loading the icon bundle, picks the reward sprite and the particle prefabs, then
 * calls Refresh. Refresh works out one of three states from the save data: claimed, claimable, or
 * in progress with a fill bar. DidPressClaim records the completion, spawns and credits the
 * reward, raises an event, refreshes into the claimed state, animates, calls back and saves.
 * SetAchievementsData must run before Refresh or DidPressClaim, because both read the data field.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization.Editor;
using TalnoRa.Constants;
using Lanretor.AssetLoader;
using Bribedex;

public class AchievementsItem : EnhancedUI.EnhancedScroller.EnhancedScrollerCellView {

	[SerializeField] LocalizedText name;
	[SerializeField] LocalizedText description;
	[SerializeField] Image icon; // the trophy icon, just set by the Asset Loader
	[SerializeField] Outline titleOutline;
	[SerializeField] Image background;

	[SerializeField] Text rewardText;
	[SerializeField] Image rewardIcon;

	[SerializeField] Image progressBarContainer;
	[SerializeField] Image progressBar;
	[SerializeField] Button claimButton;

	[SerializeField] Image checkIcon;

	[SerializeField] GameObject bronzeBurst;
	[SerializeField] GameObject bronzeGlow;
	[SerializeField] GameObject silverBurst;
	[SerializeField] GameObject silverGlow;
	[SerializeField] GameObject goldBurst;
	[SerializeField] GameObject goldGlow;
	[SerializeField] GameObject crystalBurst;
	[SerializeField] GameObject crystalGlow;

	/// <summary>
	/// This is null until SetAchievementsData assigns it.
	/// </summary>
	AchievementsData data;

	string achievementKey;
	/// <summary>
	/// Local scales for the particle objects, which are parented under the icon.
	/// </summary>
	float burstScale = 60f;
	float glowScale = 65f;

	/// <summary>
	/// These are chosen from particleType. For a type outside the four handled cases, they keep
	/// their earlier values.
	/// </summary>
	GameObject burstPrefab;
	GameObject glowPrefab;

	/// <summary>
	/// Called with the achievement key after a claim, once the refresh and the animation start have
	/// happened.
	/// </summary>
	public Action<string> didAchieveCallback;

	public AnimationCurve claimCurve;
	/// <summary>
	/// Progress grows by deltaTime times this value, so at 2 the curve plays over about 0.5 s.
	/// </summary>
	public float animSpeed = 2f;

	/// <summary>
	/// Runs when the icon bundle has loaded. The icon stays inactive from SetAchievementsData until
	/// its sprite can be looked up here.
	/// </summary>
	private void DidLoadBundle( string bundlename )
	{
        icon.gameObject.SetActive(true);
		icon.sprite = AssetLoader.Instance.ObjectForKey<Sprite> (data.icon.assetName, typeof(Sprite)) as Sprite;
	}

	public void SetAchievementsData( AchievementsData aData )
	{
		data = aData;
		achievementKey = aData.key;

		// The localization keys are built from the data's name, not its key.
		name.SetKey ("Achievement." + aData.name);
		description.SetKey ("AchievementDesc." + aData.name);

        icon.gameObject.SetActive(false);

		AssetLoader.Instance.LoadAssetBundle (aData.icon.assetBundleName, DidLoadBundle);

		// The amount is formatted with FormattedCoins whatever the reward type is, gems included.
		rewardText.text = Constants.FormattedCoins (aData.reward);

		if (aData.rewardType == AchievementRewardType.RubyGems) {
			rewardIcon.sprite = AssetLoader.Instance.ObjectForKey<Sprite> ("universal_ruby", typeof(Sprite)) as Sprite;

		}
		else if (aData.rewardType == AchievementRewardType.SapphireGems) {
			rewardIcon.sprite = AssetLoader.Instance.ObjectForKey<Sprite> ("universal_sapphire", typeof(Sprite)) as Sprite;
		}
		else {
			// Coins, and any type that is not one of the two gem types, get the coin sprite.
			rewardIcon.sprite = AssetLoader.Instance.ObjectForKey<Sprite> ("universal_coin", typeof(Sprite)) as Sprite;
		}

		// The three reward sprites may differ in size, so the image takes the current sprite's
		// native size.
		rewardIcon.SetNativeSize ();

		if (aData.particleType == AchievementParticleType.Bronze) {
			burstPrefab = bronzeBurst;
			glowPrefab = bronzeGlow;
		} else if (aData.particleType == AchievementParticleType.Silver) {
			burstPrefab = silverBurst;
			glowPrefab = silverGlow;
		} else if (aData.particleType == AchievementParticleType.Gold) {
			burstPrefab = goldBurst;
			glowPrefab = goldGlow;
		} else if (aData.particleType == AchievementParticleType.Crystal) {
			burstPrefab = crystalBurst;
			glowPrefab = crystalGlow;
		}

		// A hidden achievement deactivates the whole cell, yet Refresh below still runs.
		if (data.hidden) {
			gameObject.SetActive (false);
		}

		Refresh ();
	}

	public void Refresh()
	{
        

        // All three state widgets are switched off first, so a reused cell shows only the state
        // chosen below.
        progressBarContainer.gameObject.SetActive(false);
        claimButton.gameObject.SetActive(false);
        checkIcon.gameObject.SetActive(false);

		// Each call makes a new copy of the material, so setting _Progress does not change other
		// icons that share the material.
		icon.material = Material.Instantiate (icon.material);
		icon.material.SetFloat ("_Progress", 0f);

		titleOutline.enabled = false;
		description.GetComponent<Text> ().color = new Color (0.72f, 0.33f, 0.53f);
		background.sprite = AssetLoader.Instance.ObjectForKey<Sprite> ("achvui_row_unclaimed", typeof(Sprite)) as Sprite;

		// An achievement level of 1 means claimed. The return skips the claim and progress checks.
		if (PlayerSaveData.Instance.GetAchievementLevel (data.key) == 1) {
			checkIcon.gameObject.SetActive (true);
			icon.material.SetFloat ("_Progress", 1f);
			titleOutline.enabled = true;
			description.GetComponent<Text>().color = new Color (1f, 0.81f, 0.41f);//FFCF69
			background.sprite = AssetLoader.Instance.ObjectForKey<Sprite> ("achvui_row_claimed", typeof(Sprite)) as Sprite;

			return;
		}

		// Example: a stat of 50 against 50 required shows the claim button with no progress bar.
		if (PlayerSaveData.Instance.GetStatInt (data.conditionKey) >= data.amountRequired) {

			claimButton.gameObject.SetActive (true);
			return;
		}
			
		progressBarContainer.gameObject.SetActive (true);
		// The cast keeps the division in floating point. For example, 30 of 50 gives a fill of
		// 0.6.
		progressBar.fillAmount = (float) PlayerSaveData.Instance.GetStatInt (data.conditionKey) / data.amountRequired;

	}

	public void DidPressClaim()
	{
		// The completion is recorded first, so the Refresh below finds level 1 and shows the
		// claimed state.
		PlayerSaveData.Instance.AchievementComplete (data.key);

		// An object tagged CoinLayer that holds a PPCurrencySpawner is needed on every claim.
		PPCurrencySpawner spawner = GameObject.FindWithTag ("CoinLayer").GetComponent<PPCurrencySpawner> ();

		if (data.rewardType == AchievementRewardType.Coins) {
			// The balance is read before EarnCoins, so the spawner receives the amount from before
			// the reward.
			float current = PlayerSaveData.Instance.CurrentCoins;

			CurrencyValueCount valueCount = PPCurrencySpawner.CoinCountForValue (data.reward);

			spawner.SpawnItem (claimButton.transform.position, current, valueCount, CurrencyType.Coin);

			PlayerSaveData.Instance.EarnCoins (data.reward);
		}
		else if (data.rewardType == AchievementRewardType.RubyGems) {
			float current = PlayerSaveData.Instance.CurrentRubies;

			CurrencyValueCount valueCount = PPCurrencySpawner.GemCountForValue (data.reward);

			spawner.SpawnItem (claimButton.transform.position, current, valueCount, CurrencyType.Ruby);

			PlayerSaveData.Instance.EarnRubyGems (data.reward);
		}
		else if (data.rewardType == AchievementRewardType.SapphireGems) {
			float current = PlayerSaveData.Instance.CurrentSapphires;

			CurrencyValueCount valueCount = PPCurrencySpawner.GemCountForValue (data.reward);

			spawner.SpawnItem (claimButton.transform.position, current, valueCount, CurrencyType.Sapphire);

			PlayerSaveData.Instance.EarnSapphireGems (data.reward);
		}

		if (Singleton<EventManager>.Instance != null) {
			Singleton<EventManager>.Instance.TriggerEvent (new TutorialConditionEvent ("DID_CLAIM_" + achievementKey));
		}

		// The claim button hides here because the achievement now counts as claimed.
		Refresh ();

		StartCoroutine (ClaimAnimation ());

		if (didAchieveCallback != null) {
			didAchieveCallback( achievementKey );
		}

		// Saving comes last, after the completion and the reward have both been applied.
		PlayerManager.Instance.Save ();
	}

	public IEnumerator ClaimAnimation()
	{
		// play sound
        AudioManager.PlaySFX(GetComponent<AudioSource>());

		float progress = 0f;

		// At animSpeed 2 and 60 fps, progress grows by about 0.033 per frame, so the loop lasts
		// about 30 frames. The last step can pass 1.
		while (progress < 1f) {
			progress += Time.deltaTime * animSpeed;

			var scale = claimCurve.Evaluate (progress);

			icon.transform.localScale = new Vector3 (scale, scale, scale);

			yield return null;
		}

        // The scale is reset to 1, since the final curve value may differ from it.
        icon.transform.localScale = Vector3.one;

        var parent = icon.transform;

		// Burst and glow are placed at the icon and parented to it, then played once.
		var burst = Instantiate (burstPrefab, parent.position, Quaternion.identity);

		burst.transform.SetParent (parent);
		burst.transform.localScale = new Vector3 (burstScale, burstScale, burstScale);

		var burstParticle = burst.GetComponent<ParticleSystem> ();

		burstParticle.Play ();

		var glow = Instantiate (glowPrefab, parent.position, Quaternion.identity);

        glow.transform.SetParent(parent);
        glow.transform.localScale = new Vector3(glowScale, glowScale, glowScale);

		var glowParticle = glow.GetComponent<ParticleSystem> ();

		glowParticle.Play ();
     

		
       
	}



}
