/*
 * Dresses a counter with sprites chosen from saved progress. AssetsToLoad reads the saved counter
 * level, caches the matching counter asset and the jar display asset, and returns their bundle
 * names for loading. Load relies on that call having run first, because only AssetsToLoad sets
 * currentAsset and displayJarsAsset. Load then lowers the sorting order of the repeated counter
 * tiles and fills every renderer from the cached assets.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Counter.
/// </summary>
public class Counter : MonoBehaviour, IFrameLoad {
	/// <summary>
	/// The graphics.
	/// </summary>
	[SerializeField]
	private SpriteRenderer[] fields;

	[SerializeField]
	private SpriteRenderer leftTop;

	[SerializeField]
	private SpriteRenderer rightTop;

	[SerializeField]
	private SpriteRenderer leftBot;

	[SerializeField]
	private SpriteRenderer rightBot;

	[SerializeField]
	private SpriteRenderer displayJars;

	[SerializeField]
	private CounterAssets counterAssets;

	private CounterAsset currentAsset;

	private DisplayJars displayJarsAsset;

	public void Load() {

		foreach (SpriteRenderer sprite in fields) {
			// Every tile goes to sorting order -80, so renderers with a higher order draw over the
			// counter top.
			sprite.sortingOrder = -80;
		}
		
		LoadCounterAsset();
	}

	private void LoadCounterAsset() {
		// One counter-top sprite is looked up once and shared by every tile in fields.
		Sprite counterSprite = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(currentAsset.counterTop, typeof(Sprite));
		foreach (SpriteRenderer field in fields) {
			field.sprite = counterSprite;
		}

		leftTop.sprite = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(currentAsset.leftTop, typeof(Sprite));
		leftBot.sprite = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(currentAsset.leftBot, typeof(Sprite));
		rightTop.sprite = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(currentAsset.rightTop, typeof(Sprite));
		rightBot.sprite = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(currentAsset.rightBot, typeof(Sprite));

		displayJars.sprite = Lanretor.AssetLoader.AssetLoader.Instance.ObjectForKey<Sprite>(displayJarsAsset.displayJars, typeof(Sprite));
	}

	public List<string> AssetsToLoad() {
		List<string> assets = new List<string>();

		// The saved level picks which asset set the counter uses, and the choice is kept for Load.
		int counterLevel = PlayerSaveData.Instance.LevelForKey("COUNTER_LEVEL");
        
		currentAsset = counterAssets.CounterAssetForLevel(counterLevel);
        
		assets.Add(currentAsset.assetBundleName);
		
		displayJarsAsset = counterAssets.AssetsForJars();
		assets.Add(displayJarsAsset.assetBundleName);

		return assets;
	}
}
