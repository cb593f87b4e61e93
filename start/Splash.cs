/*
 * Registers the Splash scene and a loading-sprite prefab, then builds that scene. The scene gets a
 * camera and a set of manager objects kept across scene loads, followed by the frame manager with
 * its loading screen and each scene's frame prefabs. Last comes the object holding the settings
 * and splash-screen components. A few managers are wired together here: the purchase manager takes
 * the store's product definitions and uses the PlayFab manager as its validator.
 */
using Lanretor.AssetLoader;
using Lanretor.Data;
using Lanretor.Monetization;
using Lanretor.Network;
using Lanretor.PlayFab;
using Lanretor.Social;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The first scene: the managers that live across scenes (kept with DontDestroyOnLoad), the
/// frame manager with its loading screen, and the splash that plays the intro movie.
/// </summary>
public static class Splash
{
	public static void Register()
	{
		SceneManager.Register("Splash", Scene);
		Prefabs.Register("Loading/LoadingSprite", () => {
			GameObject go = Build.Prefab("LoadingSprite");
			go.AddComponent<Animator>();
			return go;
		});
	}

	/// <summary>
	/// Each object made here is marked DontDestroyOnLoad, so it survives later scene loads. The
	/// Splash object at the end is made with Build.Object directly, so it is not kept.
	/// </summary>
	static GameObject Manager(string name)
	{
		GameObject go = Build.Object(name);
		Object.DontDestroyOnLoad(go);
		return go;
	}

	public static void Scene()
	{
		Build.Camera();

		Manager("EventManager").AddComponent<EventManager>();
		Manager("AssetLoader").AddComponent<AssetLoader>();

		GameObject audio = Manager("AudioManager");
		audio.tag = "AudioManager";
		audio.AddComponent<AudioSource>();
		// The AudioSource is added on the line before, so GetComponent finds it when it is handed
		// to the AudioManager.
		Build.Set(audio.AddComponent<AudioManager>(), "audioSource", audio.GetComponent<AudioSource>());
		Build.Done(audio);
		GameObject music = Manager("BGMPlayer");
		music.AddComponent<BGMPlayer>().bgmSource = music.AddComponent<AudioSource>();

		DataManager data = Manager("DataManager").AddComponent<DataManager>();
		data.dataFiles.Add(new DataFile { fileName = "save.dat", directory = "Saves", type = "PlayerSaveData", version = "1" });
		Manager("PlayFabSyncManager").AddComponent<PlayFabSyncManager>();
		PlayFabManager playFab = Manager("PlayFabManager").AddComponent<PlayFabManager>();
		Manager("FacebookManager").AddComponent<FacebookManager>();
		Manager("NetworkManager").AddComponent<NetworkManager>();
		Manager("PlayerManager").AddComponent<PlayerManager>();
		Manager("LocalizationManager").AddComponent<LocalizationManager>();
		Build.Done(Manager("AdManager").AddComponent<Bribedex.AdManager>().gameObject);
		PurchaseManager purchases = Manager("PurchaseManager").AddComponent<PurchaseManager>();
		purchases.productDefinitionList = Store.ProductDefinitions();
		// The PlayFabManager made above serves as the purchase validator, so it must exist before
		// this line.
		purchases.Validator = playFab;
		Manager("PurchaseReceiver").AddComponent<PurchaseReceiver>().inAppList = Store.InApps();
		Manager("Purchaser").AddComponent<Purchaser>();
		Manager("SocialManager").AddComponent<SocialManager>();
		Manager("AnalyticsManager").AddComponent<AnalyticsManager>();

		GameObject frames = Manager("PPFrameManager");
		PPFrameManager frameManager = frames.AddComponent<PPFrameManager>();
		GameObject loading = Build.Child(frames, "LoadingScreen");
		LoadingScreen loader = loading.AddComponent<LoadingScreen>();
		// Both locations name the prefab key registered in Register.
		loader.spriteLocation = "Loading/LoadingSprite";
		loader.spineLocation = "Loading/LoadingSprite";
		Build.Set(frameManager, "loader", loader);
		// Each scene class installs its frame prefabs on the manager, and Store's call also adds
		// the tagged loading indicator under this object.
		MainMenu.SetFramePrefabs(frameManager);
		Map.SetFramePrefabs(frameManager);
		GameDay.SetFramePrefabs(frameManager);
		Shop.SetFramePrefabs(frameManager);
		Guests.SetFramePrefabs(frameManager);
		Store.SetFramePrefabs(frameManager);
		Cloud.SetFramePrefabs(frameManager);
		Build.Done(frames);

		GameObject splash = Build.Object("Splash");
		splash.AddComponent<SystemSettings>();
		splash.AddComponent<SplashScreen>();
	}
}
