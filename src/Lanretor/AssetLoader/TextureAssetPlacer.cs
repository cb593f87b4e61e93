/*
 * Puts a loaded texture onto a particle system's renderer. Placing copies a Material's main
 * texture, found by asset name through AssetLoader; clearing nulls it. A missing target only logs
 * a warning.
 */
using UnityEngine;
using Lanretor.AssetLoader;

namespace Lanretor.AssetLoader
{
	
public class TextureAssetPlacer : AssetPlacer
{
	protected override void OnAssetPlacerPlace(AssetPlacerItem placerItem)
	{
		if (placerItem.target != null) {
			var r = placerItem.target.GetComponent<ParticleSystemRenderer> ();
			var material = AssetLoader.Instance.ObjectForKey<Material> (placerItem.assetName, typeof(Material));
			// Reading Renderer.material gives this renderer its own material instance, so the
			// change stays off the shared material asset.
			r.material.mainTexture = material.mainTexture;
		} else {
			Debug.LogWarning ("CRASH ATTEMPT FAILED AT TEXTUREASSETPLACER");
		}
	}

	protected override void OnAssetPlacerClear(AssetPlacerItem placerItem)
	{
		if (placerItem.target != null) {
			var r = placerItem.target.GetComponent<ParticleSystemRenderer> ();
			r.material.mainTexture = null;
		} else {
			Debug.LogWarning ("CRASH ATTEMPT FAILED AT CLEAR TEXTUREASSETPLACER");
		}
	}
}

}
