/*
 * Builds the venue scenery. Load reads four upgrade levels for the active venue: arrival,
 * duration, patience and tip. For each level reached it spawns sprite objects for the upgrade
 * groups, then sets the background sprite, particles and music. AssetsToLoad walks the same keys
 * to list the background and group bundles for the loader. levels stores the last level built for
 * each key, so a later Load adds items only for keys whose level went up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Touch;
using Lanretor.AssetLoader;
using Lanretor.AssetLocation;

public class VenueManager : MonoBehaviour, IFrameLoad
{
	[SerializeField] VenueUpgradeList upgradeList;
	[SerializeField] VenueList venueList;

	/// <summary>
	/// Keys are built as category plus venue index; venue 2 gives "tip2".
	/// </summary>
	Hashtable levels;

	public SpriteRenderer backgroundImage;

	public Transform particlePlacement;

	GameObject particleInstance;

	void Awake()
	{
		levels = new Hashtable();
	}

	public void SetVenue(VenueData data)
	{
		Sprite s = AssetLoader.Instance.ObjectForKey<Sprite>(data.background.assetName, typeof(Sprite));
		backgroundImage.sprite = s;

		// The old particle object is removed first so only one stays alive.
		if (particleInstance != null)
		{
			Destroy(particleInstance);
			particleInstance = null;
		}

		if (data.backgroundParticles != null)
		{
			GameObject particleObj = Instantiate(data.backgroundParticles) as GameObject;
			particleInstance = particleObj;
			particleObj.transform.SetParent(particlePlacement);
			particleObj.transform.localPosition = Vector3.zero;
			ParticleSystemRenderer pRenderer = particleObj.GetComponent<ParticleSystem>().GetComponent<ParticleSystemRenderer>();
			// At -480, particles draw above the -500 background and above upgrade items whose
			// drawOrder is below 20.
			pRenderer.sortingOrder = -480;

			foreach (Transform child in particleObj.transform)
			{
				// Child particle systems get the same order as the parent.
				ParticleSystemRenderer childRenderer = child.GetComponent<ParticleSystem>().GetComponent<ParticleSystemRenderer>();
				childRenderer.sortingOrder = -480;
			}
		}

		if (data.music != null)
		{
			// Only the clip is set and rewound; Play is not called here.
			BGMPlayer.Instance.bgmSource.clip = data.music;
			BGMPlayer.Instance.bgmSource.time = 0.0f;
			BGMPlayer.Instance.bgmSource.loop = true;
		}
	}

	public void Load()
	{
		int venueLevel = PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE");

		int durationVenueLevel = PlayerSaveData.Instance.LevelForKey("DURATION_VENUE"+venueLevel);
		int patienceVenueLevel = PlayerSaveData.Instance.LevelForKey("PATIENCE_VENUE"+venueLevel);
		int tipVenueLevel = PlayerSaveData.Instance.LevelForKey("TIP_VENUE"+venueLevel);
		int arrivalVenueLevel = PlayerSaveData.Instance.LevelForKey("ARRIVAL_VENUE"+venueLevel);

		// Upgrade items are built only while GetCurrentVenue is below 6.
		if (PlayerSaveData.Instance.GetCurrentVenue() < 6)
		{
			Hashtable newLevels = new Hashtable();
			newLevels.Add("arrival"+venueLevel, arrivalVenueLevel);
			newLevels.Add("duration"+venueLevel, durationVenueLevel);
			newLevels.Add("patience"+venueLevel, patienceVenueLevel);
			newLevels.Add("tip"+venueLevel, tipVenueLevel);

			foreach (string k in newLevels.Keys)
			{	
				int level = (int)newLevels[k];

				// Skips keys already built at this level or higher; with tip2 built at 3, another
				// load at 3 adds nothing, while a load at 4 adds the level 4 groups.
				if (levels.Contains(k) && (int)levels[k] >= level)
				{
					continue;
				}

				levels[k] = level;

				VenueUpgradeCategory category = upgradeList.CategoryForKey(k);
				// A null collection means this level has no items to place.
				VenueGroupCollection collection = category.CollectionForIndex(level);
					
				if (collection != null)
				{
					foreach(string gKey in collection.groupNames)
					{
						VenueUpgradeGroup group = upgradeList.GroupForKey(gKey);
						foreach (VenueUpgradeItem item in group.items)
						{
							AddVenueUpgradeItem(item);
						}
					}
				}
			}
		}

		// -500 is the base that upgrade items offset from with their drawOrder.
		backgroundImage.sortingOrder = -500;

		VenueData[] data = GameManager.Instance.GetVenueList();
		int storedVenue = PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE");
		// VENUE_ACTIVE is used directly as the index into the venue array.
		SetVenue(data[storedVenue]);
	}

	void AddVenueUpgradeItem(VenueUpgradeItem item)
	{
		GameObject g = new GameObject(item.assetName, typeof(SpriteRenderer));
		g.transform.SetParent(transform);
		g.transform.localPosition = item.position;
		g.transform.localRotation = Quaternion.Euler(item.rotation);
		g.transform.localScale = item.scale;
		SpriteRenderer renderer = g.GetComponent<SpriteRenderer>();
		// A drawOrder of 5 gives a sorting order of -495, just above the background.
		renderer.sortingOrder = -500+item.drawOrder;
		Sprite s = AssetLoader.Instance.ObjectForKey<Sprite>(item.assetName, typeof(Sprite));
		renderer.sprite = s;
	}

	public List<string> AssetsToLoad()
	{
		List<string> bundles = new List<string>();
		int storedVenue = PlayerSaveData.Instance.LevelForKey("VENUE_ACTIVE");

		// Uses the same gate and per-key lookups as Load, without the levels cache, so the group
		// bundles match the items Load could place.
		if (PlayerSaveData.Instance.GetCurrentVenue() < 6)
		{
			bundles.Add(venueList.GetVenueForIndex(storedVenue).background.assetBundleName);

			int durationVenueLevel = PlayerSaveData.Instance.LevelForKey("DURATION_VENUE"+storedVenue);
			int patienceVenueLevel = PlayerSaveData.Instance.LevelForKey("PATIENCE_VENUE"+storedVenue);
			int tipVenueLevel = PlayerSaveData.Instance.LevelForKey("TIP_VENUE"+storedVenue);
			int arrivalVenueLevel = PlayerSaveData.Instance.LevelForKey("ARRIVAL_VENUE"+storedVenue);
			
			Hashtable newLevels = new Hashtable();
			newLevels.Add("arrival"+storedVenue, arrivalVenueLevel);
			newLevels.Add("duration"+storedVenue, durationVenueLevel);
			newLevels.Add("patience"+storedVenue, patienceVenueLevel);
			newLevels.Add("tip"+storedVenue, tipVenueLevel);

			foreach (string k in newLevels.Keys)
			{	
				int level = (int)newLevels[k];

				VenueUpgradeCategory category = upgradeList.CategoryForKey(k);
				VenueGroupCollection collection = category.CollectionForIndex(level);
					
				if (collection != null)
				{
					foreach(string gKey in collection.groupNames)
					{
						VenueUpgradeGroup group = upgradeList.GroupForKey(gKey);
						
						bundles.Add(group.assetBundleName);
					}
				}
			}
		}

		return bundles;
	}
}
