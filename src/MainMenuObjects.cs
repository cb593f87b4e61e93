/*
 * Shows the main menu logo, title banner and character once loading finishes. AssetsToLoad names
 * one bundle, chosen by SystemSettings.UseSpineForLoading. When LoadingFinishStart fires,
 * ReplaceMainMenuAssets uses the same flag to pick and instantiate the matching prefab. ShowLogo
 * and HideLogo play either Spine intro/outtro animations or Animator triggers, depending on
 * whether the new logo has a SkeletonGraphic. They track isVisible, so a language change raises
 * the banner only while the logo is shown.
 */
using Lanretor.AssetLoader;
using Lanretor.AssetLocation;
using SmartLocalization;
using Spine;
using Spine.Unity;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainMenuObjects : MonoBehaviour, IFrameLoad
{
	public SkeletonAnimation characterSpine;

	public Animator logoAnimator;

	public AssetPlacer bgPlacer;

	public AssetPlacer characterPlacer;

	public SkeletonGraphic spine;
	public RectTransform rootTransform;

	public AssetLocation spineLocation;
	public AssetLocation staticLocation;

	public Animator bannerAnimator;
	public Text bannerText;

	/// <summary>
	/// Tracks whether the logo is currently shown; OnChangeLanguage checks it before moving the
	/// banner.
	/// </summary>
	bool isVisible;
	/// <summary>
	/// Cached from the localized title so ShowLogo can raise the banner later.
	/// </summary>
	bool showBanner;

	void Start()
	{
		string languageValue = LanguageManager.Instance.GetTextValue("MainMenu.GameTitle");
		// The banner shows only when the localized title differs from the literal "TalnoRa".
		bool showBannerValue = languageValue != "TalnoRa";
		showBanner = showBannerValue;

		bannerText.text = languageValue;
		bannerAnimator.SetBool("Show", showBannerValue);
	}

	void OnChangeLanguage(LanguageManager languageManager)
	{
		string languageValue = languageManager.GetTextValue("MainMenu.GameTitle");
		bool showBannerValue = languageValue != "TalnoRa";

		showBanner = showBannerValue;
		bannerText.text = languageValue;

		// While the logo is hidden the banner stays down until the logo is shown again.
		if(isVisible)
		{
			bannerAnimator.SetBool("Show", showBannerValue);
		}
	}

	void ReplaceMainMenuAssets()
	{
		GameObject objAsset = null;

		if(SystemSettings.UseSpineForLoading)
		{
			objAsset = AssetLoader.Instance.ObjectForKey<GameObject>(spineLocation.assetName, typeof(GameObject));
		}
		else
		{
			objAsset = AssetLoader.Instance.ObjectForKey<GameObject>(staticLocation.assetName, typeof(GameObject));
		}

		GameObject logo = MonoBehaviour.Instantiate(objAsset);
		logo.transform.SetParent(rootTransform);
		logo.transform.localScale = Vector3.one;
		logo.transform.localPosition = Vector3.zero;

		// Replaces the serialized reference; if the prefab has no SkeletonGraphic this becomes
		// null and the logo methods fall back to logoAnimator.
		spine = logo.GetComponent<SkeletonGraphic>();
		logoAnimator = logo.GetComponent<Animator>();

		ShowLogo();
	}

	public List<string> AssetsToLoad()
	{
		List<string> assets = new List<string>();

		if(SystemSettings.UseSpineForLoading)
		{
			assets.Add(spineLocation.assetBundleName);
		}
		else
		{
			assets.Add(staticLocation.assetBundleName);
		}

		//Level loading assets should be preloaded from LevelManager

		return assets;
	}

	void OnEnable()
	{
		EventManager.Instance.AddListener<LoadingFinishStart>(WillHideLoading);
		LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
	}

	void OnDisable()
	{
		if (EventManager.Instance != null)
		{
			EventManager.Instance.RemoveListener<LoadingFinishStart>(WillHideLoading);
		}

		if(LanguageManager.Instance != null)
		{
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	void WillHideLoading(LoadingFinishStart startEvent)
	{
		// The background needs no completion callback; the character placer calls DidLoadCharacter
		// when it is done.
		bgPlacer.ReplaceAssets(null);

		ReplaceMainMenuAssets();

		characterPlacer.ReplaceAssets(DidLoadCharacter);
	}

	void ShowLogo()
	{
		if(spine != null)
		{
			// The loop is queued with a delay equal to the intro's duration so it starts as the
			// intro ends.
			Spine.Animation anim = spine.SkeletonData.FindAnimation("intro");

			spine.AnimationState.SetAnimation(0, "intro", false);
			spine.AnimationState.AddAnimation(0, "loop", true, anim.Duration);
		}
		else
		{
			logoAnimator.SetTrigger("Show");
		}

		isVisible = true;

		if(showBanner)
		{
			bannerAnimator.SetBool("Show",true);
		}
	}

	public void HideLogo()
	{
		if(spine != null)
		{
			spine.AnimationState.SetAnimation(0, "outtro", false);
		}
		else
		{
			logoAnimator.SetTrigger("Hide");
		}

		isVisible = false;

		// Lowered in every case, unlike ShowLogo, which raises it only when showBanner is set.
		bannerAnimator.SetBool("Show",false);
	}

	void DidLoadCharacter()
	{
		// Loops the "animation" animation on track 0 once the character asset has been placed.
		characterSpine.state.SetAnimation(0, "animation", true);
	}
}
