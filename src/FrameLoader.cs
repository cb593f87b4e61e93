/*
 * Loads a set of asset bundles and calls back once with this loader when all have finished. Each
 * completed bundle decrements count and the callback fires when it reaches zero, so count must
 * hold the total before loads begin. GameFrameLoader adds bundles named by the game and upgrade
 * managers to its own list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lanretor.AssetLoader;

public class FrameLoader : MonoBehaviour
{
	protected int count;
	[SerializeField]
	protected List<string> assetsToLoad;
	protected Action< FrameLoader > loader;

    public virtual void FrameLoad(Action<FrameLoader> didLoad)
	{
		loader = didLoad;
		// count is set before the loop in case a load completes while later loads are still being
		// started.
		count = assetsToLoad.Count;

		foreach ( string s in assetsToLoad )
		{
			AssetLoader.Instance.LoadAssetBundle( s, DidLoadBundle );
		}
	}

	protected virtual void DidLoadBundle( string bundlename )
	{
		count--;

		// With an empty list count starts at 0 and this branch is never reached, so the callback
		// does not fire.
		if ( count == 0 )
		{
			loader.Invoke( this );
		}
	}
}

public class GameFrameLoader : FrameLoader
{
    public override void FrameLoad(Action<FrameLoader> didLoad)
	{
		loader = didLoad;
		List<string> gameAssets = Bribedex.Singleton<GameManager>.Instance.AssetsToLoad();

		List<string> upgradeAssets = UpgradeManager.Instance.AssetsToLoad();
		// The total covers all three lists before any load starts, so the callback waits for every
		// bundle.
		count = upgradeAssets.Count + gameAssets.Count + assetsToLoad.Count;
		foreach ( string s in assetsToLoad )
		{
			AssetLoader.Instance.LoadAssetBundle( s, DidLoadBundle );
		}

		foreach ( string s in upgradeAssets )
		{
			AssetLoader.Instance.LoadAssetBundle( s, DidLoadBundle );
		}

		foreach ( string s in gameAssets )
		{
			AssetLoader.Instance.LoadAssetBundle( s, DidLoadBundle );
		}
	}
}
