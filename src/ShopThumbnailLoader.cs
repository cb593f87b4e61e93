using UnityEngine;
using UnityEngine.UI;
using Lanretor.AssetLoader;

/// <summary>
/// Shows the preview picture of the selected shop upgrade. The preview key names both the asset
/// bundle and the sprite in it; the bundle is let go again on Unload or when another preview
/// replaces it.
/// </summary>
public class ShopThumbnailLoader : MonoBehaviour {

	[SerializeField]
	private Image preview;

	private string loadedKey;

	public void Load(string previewKey) {
		if (previewKey == loadedKey) {
			return;
		}
		Unload();
		loadedKey = previewKey;
		AssetLoader.Instance.LoadAssetBundle(previewKey, DidLoadBundle);
	}

	public void Unload() {
		preview.sprite = null;
		preview.enabled = false;
		if (loadedKey != null) {
			AssetLoader.Instance.UnloadBundle(loadedKey);
			loadedKey = null;
		}
	}

	private void DidLoadBundle(string bundleName) {
		// A bundle that arrives after another preview was chosen is not shown.
		if (bundleName != loadedKey) {
			return;
		}
		preview.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(bundleName, typeof(Sprite));
		preview.enabled = preview.sprite != null;
	}
}
