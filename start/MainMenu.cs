using Lanretor.AssetLoader;
using Lanretor.AssetLocation;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The MainMenu scene: the main menu frame pushed once loading ends, and the logo objects.
/// </summary>
public static class MainMenu
{
	public static void Register()
	{
		SceneManager.Register("MainMenu", Scene);
		Prefabs.Register("MainMenuFrame", () => {
			GameObject go = Build.Prefab("MainMenuFrame");
			MainMenuFrame frame = Build.Frame<MainMenuFrame>(go, "MAINMENUFRAME");
			Build.Button(go, frame, "DidPressPlay");
			Build.Button(go, frame, "DidPressOptions");
			Build.Button(go, frame, "DidPressAbout");
			Build.Button(go, frame, "DidPressFacebookLogin");
			frame.cheatzPanel = Build.Child(go, "cheatzPanel");
			Build.Button(frame.cheatzPanel, frame, "DidPressDayPlus");
			Build.Button(frame.cheatzPanel, frame, "Save");
			return Build.Done(go);
		});
		Prefabs.Register("mainmenu_logo", () => {
			GameObject go = Build.Prefab("mainmenu_logo");
			go.AddComponent<Animator>();
			return go;
		});
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
	}

	public static void Scene()
	{
		Build.Camera();

		FrameLoader loader = Build.Object("FrameLoader").AddComponent<FrameLoader>();
		Build.Set(loader, "assetsToLoad", new System.Collections.Generic.List<string> { "mainmenu" });

		GameObject objects = Build.Object("MainMenuObjects");
		objects.tag = "MainMenuObjects";
		MainMenuObjects menuObjects = objects.AddComponent<MainMenuObjects>();
		menuObjects.spineLocation = new AssetLocation("mainmenu", "mainmenu_logo");
		menuObjects.staticLocation = new AssetLocation("mainmenu", "mainmenu_logo");
		menuObjects.bgPlacer = Build.Child(objects, "Background").AddComponent<AssetPlacer>();
		menuObjects.characterPlacer = Build.Child(objects, "Character").AddComponent<AssetPlacer>();
		Build.Done(objects);

		PushFrame push = Build.Object("PushFrame").AddComponent<PushFrame>();
		Build.Set(push, "prefab", Prefabs.Get("MainMenuFrame"));
	}
}
