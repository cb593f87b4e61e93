using Lanretor.AssetLoader;
using UnityEngine;

/// <summary>
/// The first scene: the managers that live across scenes (kept with DontDestroyOnLoad), the
/// frame manager with its loading screen, and the splash that plays the intro movie.
/// </summary>
public static class Splash
{
	public static void RegisterPrefabs()
	{
		Prefabs.Register("Loading/LoadingSprite", () => {
			GameObject go = Build.Prefab("LoadingSprite");
			go.AddComponent<Animator>();
			return go;
		});
	}

	public static void Scene()
	{
		GameObject camera = Build.Object("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		GameObject managers = Build.Object("Managers");
		Object.DontDestroyOnLoad(managers);
		managers.AddComponent<EventManager>();
		managers.AddComponent<AssetLoader>();

		GameObject frames = Build.Object("PPFrameManager");
		Object.DontDestroyOnLoad(frames);
		PPFrameManager frameManager = frames.AddComponent<PPFrameManager>();
		GameObject loading = Build.Child(frames, "LoadingScreen");
		LoadingScreen loader = loading.AddComponent<LoadingScreen>();
		loader.spriteLocation = "Loading/LoadingSprite";
		loader.spineLocation = "Loading/LoadingSprite";
		Build.Set(frameManager, "loader", loader);
		Build.Done(frames);

		GameObject splash = Build.Object("Splash");
		splash.AddComponent<SystemSettings>();
		splash.AddComponent<SplashScreen>();
	}
}
