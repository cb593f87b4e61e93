/*
 * Sets a 60 fps target, waits one frame, picks an intro movie by screen aspect ratio and asset
 * size, plays it full screen with hidden controls, then waits another frame and moves to the
 * MainMenu scene.
 */
using System.Collections;
using UnityEngine;

public class SplashScreen : MonoBehaviour {
	// Use this for initialization
	IEnumerator Start () {
		Application.targetFrameRate = 60;
		
		yield return null;
		
		// reover resolusion and aspect
		string filename = string.Empty;
		if (SystemSettings.AspectRatio == SystemSettings.ScreenAspectRatio.Widescreen) {
			// regular
			if (SystemSettings.AssetSizeSuffix == SystemSettings.AssetSize.X1) {
				filename = "lanretor_intro-16-9_HD.mp4";
			} else {
				filename = "lanretor_intro-16-9_SD.mp4";
			}
			
		} else {
			// Non-widescreen ratios have three movie sizes; any size other than X1 or X2 uses the
			// SSD file.
			if (SystemSettings.AssetSizeSuffix == SystemSettings.AssetSize.X1) {
				filename = "lanretor_intro-4-3_HD.mp4";
			} else if (SystemSettings.AssetSizeSuffix == SystemSettings.AssetSize.X2) {
				filename = "lanretor_intro-4-3_SD.mp4";
			} else {
				filename = "lanretor_intro-4-3_SSD.mp4";
			}
		}
		
		Handheld.PlayFullScreenMovie(filename, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
		
		yield return null;
		
		PPFrameManager.Instance.NavigateToScene("MainMenu");
	}
}
