/*
 * Runs the one scroll tool offered in the current venue. Load takes the first tool key listed for
 * the venue. It loads that tool's sprites, its level-scaled effect, duration and cooldown, and its
 * particles, then shows the tool ready. Tapping the ready scroll starts ToolRoutine, which moves
 * toolStatus from ReadyToUse to EffectActive for toolDuration seconds, then to OnCooldown for
 * toolCooldown seconds, and back to ReadyToUse. Other code reads the running effect through
 * GetSunScrollEffect and GetGoblinScrollEffect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Touch;

public class ToolManager : MonoBehaviour, IFrameLoad
{
	[SerializeField] ToolList toolList;
	[SerializeField] OrderAvailabilityList availabilityList;
	[SerializeField] JellyBouncer bouncer;
	[SerializeField] SpriteRenderer scroll;
	[SerializeField] SpriteRenderer emblem;

	// PARTICLES
	ParticleSystem 							burstParticle;
	ParticleSystem 							glowParticle;
	[SerializeField] GameObject 			vignettePrefab;
	ParticleSystem 							vignetteParticle;

	// STATE
	ToolCategory 							currentTool;
	/// <summary>
	/// False when the venue has no tool or its first tool is still locked; taps are ignored then.
	/// </summary>
	bool 									toolEnabled;
	float 									toolEffect;
	float 									toolDuration;
	float 									toolCooldown;

	ToolStatus 								toolStatus;
	ToolDetail 								toolDetail;

	Sprite 									scrollActive;
	Sprite 									emblemActive;
	Sprite 									scrollInactive;
	Sprite 									emblemInactive;
	Sprite 									scrollReady;
	Sprite 									emblemReady;

	/// <summary>
	/// The rest position that bobbing moves around; the scroll is put back here when tapped.
	/// </summary>
	Vector3 								originalPosition;

	Coroutine								scrollBobRoutine;

	public string category;

	// AUDIO
	[SerializeField] AudioSource 			audioSource;
	[SerializeField] AudioClip 				pickAudio;
	[SerializeField] AudioClip 				refreshAudio;

	void OnMouseDown()
	{
		if (TouchManager.AllowTouches && TouchManager.AllowCategoryTouch(category) && toolStatus == ToolStatus.ReadyToUse && toolEnabled)
		{
			// The bob is stopped and the position reset so the scroll holds still through the
			// effect and the cooldown.
			StopCoroutine(scrollBobRoutine);
			gameObject.transform.localPosition = originalPosition;

			if (currentTool == ToolCategory.SunScroll)
			{
				GameManager.Instance.SunScrollWasUsed();
			}
			else if (currentTool == ToolCategory.GoblinScroll)
			{
				GameManager.Instance.GoblinScrollWasUsed();	
			}

			bouncer.Bounce();
			StartCoroutine(ToolRoutine());

			// This tutorial event is sent when either scroll is used, not only the sun scroll.
			EventManager.Instance.TriggerEvent(new TutorialConditionEvent("SUN_SCROLL_TRIGGERED"));
		}
	}

	/// <summary>
	/// While this runs, toolStatus is not ReadyToUse, so further taps are rejected until
	/// RefreshTool ends the cycle.
	/// </summary>
	IEnumerator ToolRoutine()
	{
		ActivateTool();
		yield return new WaitForSeconds(toolDuration);
		DeactivateTool();
		yield return new WaitForSeconds(toolCooldown);
		RefreshTool();
	}

	IEnumerator EmblemFadeOutRoutine()
	{
		float fadeOutDuration = 1.0f;
		float progress = 0.0f;
		Color opacity = new Color();

		// The fade starts one second before the effect ends; with a 5 s duration it waits 4 s,
		// then takes alpha from 1 to 0 over 1 s.
		yield return new WaitForSeconds(toolDuration - fadeOutDuration);

		while (progress < 1.0f)
		{
			progress += Time.deltaTime / fadeOutDuration;
			progress = Mathf.Clamp(progress, 0.0f, 1.0f);
			opacity = new Color(1.0f, 1.0f, 1.0f, 1.0f - progress);
			emblem.color = opacity;
			yield return null;
		}

		// Alpha is reset to opaque so the next emblem sprite shows fully.
		emblem.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
	}

	IEnumerator EmblemRefreshRoutine()
	{
		float progress = 0.0f;

		while (progress < 1.0f)
		{
			// _TopProgress climbs from 0 to 1 over toolCooldown seconds; a 10 s cooldown at 60 fps
			// adds about 0.0017 per frame. A zero cooldown gives an infinite step, which the clamp
			// turns into 1.
			progress += Time.deltaTime / toolCooldown;
			progress = Mathf.Clamp(progress, 0.0f, 1.0f);
			emblem.material.SetFloat("_TopProgress", progress);
			yield return null;
		}

		emblem.material.SetFloat("_TopProgress", 1.0f);
	}

	IEnumerator ScrollBobRoutine()
	{
		float bobLength = 0.05f;
		float speed = 1f;
		float currentTime = 0.0f;
		Vector3 currentPosition = originalPosition;

		while (true)
		{
			// The scroll moves 0.05 units above and below its rest height, and one cycle takes 2π
			// seconds at speed 1.
			float upset = Mathf.Sin(currentTime) * bobLength;

			gameObject.transform.localPosition = new Vector3(currentPosition.x, currentPosition.y + upset, currentPosition.z);

			currentTime += Time.deltaTime * speed;

			// Subtracting 2π leaves the sine unchanged and stops currentTime from growing without
			// limit.
			if (currentTime > 2.0f*Mathf.PI)
			{
				currentTime -= 2.0f*Mathf.PI;
			}

			yield return null;
		}
	}

	void ActivateTool()
	{
		toolStatus = ToolStatus.EffectActive;

		if (currentTool == ToolCategory.GoblinScroll)
		{		
			EventManager.Instance.TriggerEvent(new TranslateGoblinOrdersEvent());
		}

		// START PARTICLES
		glowParticle.Stop();
		burstParticle.Play();

		// SET SPRITES TO ACTIVE
		scroll.sprite = scrollActive;
		emblem.sprite = emblemActive;

		//EMBLEM FADE OUT
		StartCoroutine(EmblemFadeOutRoutine());

		// APPLY SCREEN VIGNETTE
		if (vignetteParticle == null)
		{
			vignetteParticle = Instantiate(vignettePrefab).GetComponent<ParticleSystem>();
		}
		vignetteParticle.Play();

		// SNOW

		GameObject snowObj = GameObject.FindGameObjectWithTag("VenueParticles");
		if (snowObj != null)
		{
			Debug.Log("STOP SNOWING");
			snowObj.GetComponent<ParticleSystem>().Stop();
		}

		// PLAY AUDIO
		audioSource.clip = pickAudio;
		AudioManager.PlaySFX(audioSource);
	}

	void DeactivateTool()
	{
		toolStatus = ToolStatus.OnCooldown;

		// SET SPRITES TO INACTIVE
		scroll.sprite = scrollInactive;
		emblem.sprite = emblemInactive;

		// START REFRESH ROUTINE
		StartCoroutine(EmblemRefreshRoutine());

		// DISABLE SCREEN VIGNETTE
		if (vignetteParticle != null)
		{
			vignetteParticle.Stop();
		}

		// SNOW

		GameObject snowObj = GameObject.FindGameObjectWithTag("VenueParticles");
		if (snowObj != null)
		{
			Debug.Log("RESUME SNOWING");
			snowObj.GetComponent<ParticleSystem>().Play();
		}
	}

	/// <summary>
	/// Load passes false, so the refresh sound plays only when a cooldown ends.
	/// </summary>
	void RefreshTool(bool playAudio = true)
	{
		toolStatus = ToolStatus.ReadyToUse;

		// START PARTICLES
		glowParticle.Play();

		//SET TO READY SPRITES
		scroll.sprite = scrollReady;
		emblem.sprite = emblemReady;

		// SCROLL BOB
		scrollBobRoutine = StartCoroutine(ScrollBobRoutine());

		if (playAudio)
		{
			// PLAY AUDIO
			audioSource.clip = refreshAudio;
			AudioManager.PlaySFX(audioSource);
		}
	}

	public float GetSunScrollEffect()
	{
		// Gives the scaled effect only in the active phase of a sun scroll; at all other times it
		// gives 0.
		if (currentTool == ToolCategory.SunScroll && toolStatus == ToolStatus.EffectActive)
		{
			return toolEffect;
		}
		
		return 0.0f;
	}

	public bool GetGoblinScrollEffect()
	{
		if (currentTool == ToolCategory.GoblinScroll && toolStatus == ToolStatus.EffectActive)
		{
			return true;
		}

		return false;
	}

	public void Load()
	{
		// Only the venue's first tool key is used; an empty list or a locked tool disables the
		// tool and skips the rest of setup.
		if (availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).toolKeys.Length == 0)
		{
			toolEnabled = false;
			return;
		}

		string key = availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).toolKeys[0];

		if (PlayerSaveData.Instance.LevelForKey(key) == 0)
		{
			toolEnabled = false;
			return;
		}
		else
		{
			toolEnabled = true;
		}

		// Any other key leaves currentTool as it was.
		if (key == "SUN_SCROLL_UNLOCK")
		{
			currentTool = ToolCategory.SunScroll;
		}
		else if (key == "GOBLIN_SCROLL_UNLOCK")
		{
			currentTool = ToolCategory.GoblinScroll;
		}

		// The unlock key is mapped to an item key to fetch the tool's detail.
		toolDetail = GameManager.Instance.ToolDetailForKey(availabilityList.GetItemKey(key));

		scrollActive = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(toolDetail.toolAssets.scrollActive, typeof(Sprite));
		emblemActive = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(toolDetail.toolAssets.emblemActive, typeof(Sprite));
		scrollInactive = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(toolDetail.toolAssets.scrollInactive, typeof(Sprite));
		emblemInactive = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(toolDetail.toolAssets.emblemInactive, typeof(Sprite));
		scrollReady = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(toolDetail.toolAssets.scrollReady, typeof(Sprite));
		emblemReady = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(toolDetail.toolAssets.emblemReady, typeof(Sprite));

		scroll.sortingOrder = 160;
		emblem.sortingOrder = 165;

		// This stores the local position, which is also what bobbing writes.
		originalPosition = gameObject.transform.localPosition;

		// Effect, duration and cooldown are each read at their own saved upgrade level.
		toolEffect = toolDetail.effect.GetFloatForLevel(PlayerSaveData.Instance.LevelForKey(toolDetail.toolKeys.effectLevelKey));
		toolDuration = toolDetail.duration.GetFloatForLevel(PlayerSaveData.Instance.LevelForKey(toolDetail.toolKeys.durationLevelKey));
		toolCooldown = toolDetail.cooldown.GetFloatForLevel(PlayerSaveData.Instance.LevelForKey(toolDetail.toolKeys.cooldownLevelKey));

		// On a repeat Load, the old particle objects are destroyed before new ones are created as
		// children of this object.
		if (burstParticle != null)
		{
			Destroy(burstParticle.gameObject);
			Destroy(glowParticle.gameObject);
		}

		GameObject burstInstance = Instantiate(toolDetail.burstPrefab, transform) as GameObject;
		burstParticle = burstInstance.GetComponent<ParticleSystem>();

		GameObject glowInstance = Instantiate(toolDetail.glowPrefab, transform) as GameObject;
		glowParticle = glowInstance.GetComponent<ParticleSystem>();

		// Setup ends in the ready state without the refresh sound.
		RefreshTool(false);
	}

	public List<string> AssetsToLoad()
	{
		List<string> bundles = new List<string>();

		// Lists a bundle for every unlocked tool of the venue, even though Load uses only the
		// first key.
		string[] keys = availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).toolKeys;

		foreach (string key in keys)
		{
			if (PlayerSaveData.Instance.LevelForKey(key) > 0)
			{
				ToolDetail tool = GameManager.Instance.ToolDetailForKey(availabilityList.GetItemKey(key));
				bundles.Add(tool.toolAssets.assetBundleName);		
			}
		}

		return bundles;
	}
}
