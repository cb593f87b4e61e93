/*
 * Registry of rune details keyed by key, plus runtime sprite and price-level state. LoadAssets
 * requests each rune's bundle, and DidLoadBundle fills in every rune stored in the bundle just
 * reported. Load assigns the same two fields for all runes directly. RandomRune and
 * AreRunesAvailable read the list set by SetAvailableRunes, so that must be called first.
 */
using UnityEngine;
using System.Collections;
using Lanretor;
using Lanretor.AssetLoader;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "RuneAssets", menuName = "ScriptableObjects/RuneAssets")]
public class RuneAssets : ScriptableObject {

	[SerializeField]
	private RuneDetail[] runeDetails;
	private Hashtable runeTable;
	private List<string> availableRunes;

	/// <summary>
	/// Duplicate rune keys make Hashtable.Add throw here.
	/// </summary>
	void OnEnable() {
		runeTable = new Hashtable ();
		foreach (RuneDetail thisDetail in runeDetails) {
			runeTable.Add (thisDetail.key, thisDetail);
		}
	}

	/// <summary>
	/// Several runes sharing a bundle cause repeated load requests for it, and each callback
	/// updates all runes in that bundle.
	/// </summary>
	public void LoadAssets() {
		foreach (RuneDetail thisDetail in runeDetails) {
			AssetLoader.Instance.LoadAssetBundle (thisDetail.runeSprites.assetBundleName, DidLoadBundle);
		}
	}

	/// <summary>
	/// One name per rune in serialized order, duplicates included.
	/// </summary>
	public List<string> AssetBundles() {
		List<string> runeBundles = new List<string> ();
		foreach (RuneDetail thisDetail in runeDetails) {
			runeBundles.Add(thisDetail.runeSprites.assetBundleName);
		}
		return runeBundles;
	}

	public void Load() {
		foreach (RuneDetail thisDetail in runeDetails) {
			string runeSpritesName = thisDetail.runeSprites.AssetNameForKey("rune_draggable");
			Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite> (runeSpritesName, typeof(Sprite));
			thisDetail.currentSprite = sprite;
			// The price level is the saved level of the rune's quality key at the moment of
			// loading.
			thisDetail.currentPriceLevel = PlayerSaveData.Instance.LevelForKey(thisDetail.keys.qualityLevelKey);
		}
	}

	public void DidLoadBundle(string bundlename) {
		foreach (RuneDetail thisDetail in runeDetails) {
			if (thisDetail.runeSprites.assetBundleName == bundlename) {
				string runeSpritesName = thisDetail.runeSprites.AssetNameForKey("rune_draggable");
				Sprite sprite = AssetLoader.Instance.ObjectForKey<Sprite> (runeSpritesName, typeof(Sprite));
				thisDetail.currentSprite = sprite;
				thisDetail.currentPriceLevel = PlayerSaveData.Instance.LevelForKey(thisDetail.keys.qualityLevelKey);
			}
		}
	}

	public RuneData RuneDataForKey(string detailKey) {
		RuneDetail foundDetail = RuneDetailForKey (detailKey);
		if (foundDetail != null) {
			return foundDetail.RuneData ();
		} else {
			return null;
		}
	}

	public RuneDetail RuneDetailForKey(string detailKey) {
		if (runeTable.ContainsKey (detailKey)) {
			return (RuneDetail)runeTable [detailKey];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Returns null when no runes are available, or when the chosen key has no matching detail.
	/// </summary>
	public RuneDetail RandomRune() {
		if (availableRunes.Count > 0) {
			return RuneDetailForKey (Balance.GetRandomValueFromList(availableRunes));
		}
		return null;
	}

	public void SetAvailableRunes(List<string> available) {
		availableRunes = available;
	}

	public bool AreRunesAvailable() {
		return availableRunes.Count > 0;
	}
}
