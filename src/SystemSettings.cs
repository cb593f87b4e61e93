/*
 * Chooses display settings once at startup and keeps them in static fields for other code: whether
 * Spine is used for loading, which asset-size suffix AssetLoader uses, and whether the screen is
 * nearer widescreen or 4:3.
 */
using UnityEngine;

public class SystemSettings : MonoBehaviour {
	static public bool UseSpineForLoading = false;
	static public string assetSuffix;
	[SerializeField]
	public string overrideSuffix;

	public enum ScreenAspectRatio
	{
		Widescreen,
		Rectangle,
	}
	static public ScreenAspectRatio AspectRatio;

	public enum AssetSize
	{
		X4,
		X2,
		X1,
	}
	static public AssetSize AssetSizeSuffix;

	// Use this for initialization
	void Awake () {

		// systemMemorySize is in megabytes, so devices other than iPhone need more than 1800 MB.
		UseSpineForLoading = Application.platform == RuntimePlatform.IPhonePlayer ||
							SystemInfo.systemMemorySize > 1800;

		Debug.Log ("SYSTEM RAM SIZE: " + SystemInfo.systemMemorySize);

		CalculateAssetSize ();
		CalculateAspectRatio ();
	}

	private void CalculateAssetSize()
	{
		// A non-empty override suffix wins over screen-based detection; AssetSizeSuffix is then
		// left unchanged.
		if (overrideSuffix.Length > 0 || overrideSuffix.Trim () != string.Empty) {
			assetSuffix = overrideSuffix;
		} else {
			HelperSize ();
		}

		Lanretor.AssetLoader.AssetLoader.Suffix = assetSuffix;
	}

	private void HelperSize()
	{
		float screenSize = Mathf.Max( Screen.width, Screen.height );

		// Uses the longer screen side: 1920x1080 gives @4x, 1024x768 gives @2x, and 800x480 gives
		// @1x.
		if (screenSize >= 1300.0f) {
			assetSuffix = "@4x";
			SystemSettings.AssetSizeSuffix = AssetSize.X4;
		} else if (screenSize >= 920.0f) {
			assetSuffix = "@2x";
			SystemSettings.AssetSizeSuffix = AssetSize.X2;
		} else {
			assetSuffix = "@1x";
			SystemSettings.AssetSizeSuffix = AssetSize.X1;
		}

		Lanretor.AssetLoader.AssetLoader.Suffix = assetSuffix;
	}

	private void CalculateAspectRatio()
	{
		float major = Mathf.Max (Screen.height, Screen.width);
		float minor = Mathf.Min (Screen.height, Screen.width);
		float ratio = major / minor;

		float w = Mathf.Abs (ratio - 1.33333f);
		float ws = Mathf.Abs (ratio - 16.0f / 9.0f);

		// Picks whichever reference ratio is nearer: 1920x1080 (1.78) is Widescreen, 1024x768
		// (1.33) is Rectangle, and an exact tie goes to Rectangle.
		if (ws < w) {
			AspectRatio = ScreenAspectRatio.Widescreen;
		} else {
			AspectRatio = ScreenAspectRatio.Rectangle;
		}
	}
}
