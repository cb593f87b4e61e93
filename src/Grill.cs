/*
 * Sets up a grill in the scene. AssetsToLoad collects the asset bundle names the grill needs and
 * stores the grill level. Load then fills the grill, grate and coal sprites from those bundles and
 * shows one snack maker for each unlocked snack slot at the current venue. AssetsToLoad must run
 * before Load, because Load reads the grill level it stores. Tutorial events can turn cooking on
 * or off for single makers or for all of them.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanretor.AssetLoader;

public class Grill : MonoBehaviour, IFrameLoad {
	/// <summary>
	/// Makers are indexed by slot, so maker i serves position i of the venue's snack key array.
	/// </summary>
	[SerializeField] SnackMaker[] makers;
	[SerializeField] List<string> keys;
	List<string> unlockedSnacks;
	[SerializeField] GrillAssets grillAsset;
	bool isLoaded, isCoalLoaded;
	GrillAsset currentAsset;
	[SerializeField] SpriteRenderer grillSprite;
	[SerializeField] SpriteRenderer grateSprite;
	[SerializeField] SpriteRenderer[] coalSprites;
	[SerializeField] SpriteRenderer[] burningSprites;
	[SerializeField] ParticleSystem[] particles;
	[SerializeField] OrderAvailabilityList availabilityList;
	int grillLevel;
	Coroutine emberRoutine;
	
	void Awake () {
		// Makers start hidden, and LoadSnackMaker shows only the unlocked ones.
		foreach(SnackMaker maker in makers) {
			maker.gameObject.SetActive(false);
		}
		// These fixed sorting orders stack the grill body (60) under the coal (61) and the burning
		// coal (62), with the grate and the particles on top (64).
		grillSprite.sortingOrder = 60;
		grateSprite.sortingOrder = 64;
		foreach(SpriteRenderer coal in coalSprites) {
			coal.sortingOrder = 61;
		}
		foreach(SpriteRenderer burning in burningSprites) {
			burning.sortingOrder = 62;
		}
		foreach(ParticleSystem particle in particles) {
			ParticleSystemRenderer renderer = particle.GetComponent<ParticleSystemRenderer>();
			renderer.sortingOrder = 64;
		}
		EventManager.Instance.AddListener<TutorialActionEvent>(DidReceiveTutorialActionEvent);
	}

	/// <summary>
	/// Callback for the grill bundle. It ignores its string argument and reads currentAsset, which
	/// Load sets before it requests the bundle.
	/// </summary>
	void LoadGrillAsset(string str) {
		grillSprite.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(currentAsset.grillAssetName, typeof(Sprite));
		grateSprite.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(currentAsset.grateAssetName, typeof(Sprite));
		ParticleAssetPlacer particleComponent = GetComponent<ParticleAssetPlacer>();
		if(particleComponent) particleComponent.ReplaceAssets(null);
	}

	void LoadCoalAsset(string str) {
		// Only indexes that exist in both sprite arrays get sprites.
		int count = Mathf.Min(coalSprites.Length, burningSprites.Length);
		for(int i = 0; i < count; i++) {
			// 2 - i/2 picks coal variants in reverse pairs: i of 0 and 1 use entry 2, i of 2 and 3
			// use entry 1, and i of 4 and 5 use entry 0.
			coalSprites[i].sprite = AssetLoader.Instance.ObjectForKey<Sprite>(grillAsset.GetCoalAsset().normalCoalAssetName[2 - i/2], typeof(Sprite));
			burningSprites[i].sprite = AssetLoader.Instance.ObjectForKey<Sprite>(grillAsset.GetCoalAsset().burningCoalAssetName[2 - i/2], typeof(Sprite));
		}
	}

	public void Load() {
		// Both flags make every call after the first do nothing.
		if(!isLoaded) {
			isLoaded = true;
			// grillLevel comes from AssetsToLoad, so if Load runs first it is still 0.
			GrillAsset grill = grillAsset.GrillAssetForLevel(grillLevel);
			// The grill bundle is requested only when this level's asset differs from the one
			// already in use.
			if(grill != currentAsset) {
				currentAsset = grill;
				AssetLoader.Instance.LoadAssetBundle(currentAsset.assetBundleName, LoadGrillAsset);
			}
			unlockKeys = availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).snackKeys;
			unlockedSnacks = new List<string>();
			for(int i = 0; i < unlockKeys.Length; i++) {
				// An empty key leaves its slot's maker hidden.
				if(unlockKeys[i] != string.Empty) {
					LoadSnackMaker(unlockKeys[i], availabilityList.GetItemKey(unlockKeys[i]), i);
				}
			}
			GameManager.Instance.SetAvailableSnacks(unlockedSnacks);
		}

		if(!isCoalLoaded) {
			isCoalLoaded = true;
			AssetLoader.Instance.LoadAssetBundle(grillAsset.GetCoalAsset().assetBundleName, LoadCoalAsset);
		}
	}

	void LoadSnackMaker(string unlockedKey, string snackKey, int index) {
		// A slot whose saved level is zero or less stays hidden and is left out of the list sent
		// to GameManager.
		if(PlayerSaveData.Instance.LevelForKey(unlockedKey) > 0) {
			SnackMaker maker = makers[index];
			maker.SetSnackMakerIndex(index);
			if(!maker.gameObject.activeSelf) maker.gameObject.SetActive(true);
			SnackDetail snack = GameManager.Instance.SnackDetailForKey(snackKey);
			maker.SetSnackDetail(snack);
			maker.grillBonusSpeed = GameManager.Instance.GetGrillCookReduction(grillLevel);
			unlockedSnacks.Add(snackKey);
		}
	}

	void OnDisable() {
		if(EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<TutorialActionEvent>(DidReceiveTutorialActionEvent);
		}
	}

	void DidReceiveTutorialActionEvent(TutorialActionEvent tutorialEvent) {
		if(tutorialEvent.eventKey == "ActivateGrill") {
			foreach(ActionKeyPair actionKeyPair in tutorialEvent.table) {
				bool isActive;
				// If the value does not parse, isActive is false, so the target maker is disabled.
				System.Boolean.TryParse(actionKeyPair.value, out isActive);
				if(actionKeyPair.key == "ALL") {
					foreach(SnackMaker maker in makers) {
						maker.canMake = isActive;
					}
					// An ALL pair sets every maker and ends the loop, so any pairs after it are
					// ignored.
					break;
				}
				else { //Parse for the index of the maker you should adjust
					int index;
					// A key that is not a number parses to 0, so it targets the first maker.
					int.TryParse(actionKeyPair.key, out index);
					SnackMaker maker = makers[index];

					maker.canMake = isActive;
					
				}
			}
		}
	}

	string[] unlockKeys;

	public List<string> AssetsToLoad() {
		// Stores the grill level, which Load later uses to pick the grill asset and the cook speed
		// bonus.
		grillLevel = PlayerSaveData.Instance.LevelForKey("GRILL_LEVEL");
		GrillAsset grill = grillAsset.GrillAssetForLevel(grillLevel);
		List<string> assets = new List<string>();
		assets.Add(grill.assetBundleName);
		assets.Add(grillAsset.GetCoalAsset().assetBundleName);
		string[] keys = availabilityList.GetAvailableItems(PlayerSaveData.Instance.GetCurrentVenue()).snackKeys;
		foreach(string key in keys) {
			// Only snacks with a saved level above zero add their bundle, the same check
			// LoadSnackMaker uses before it shows a maker.
			if(PlayerSaveData.Instance.LevelForKey(key) > 0) {
				SnackDetail snack = GameManager.Instance.SnackDetailForKey(availabilityList.GetItemKey(key));
				assets.Add(snack.bundle.assetBundleName);
			}
		}
		return assets;
	}
}
