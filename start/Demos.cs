using Lanretor.Config;
using Lanretor.Data;
using Lanretor.Monetization;
using Lanretor.Network;
using Lanretor.PlayFab;
using Lanretor.Social;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The PlayFab demo scene: the demo scripts, the managers they use and buttons wired to their
/// handlers; and the plain scene "Two" that the demo loads beside it. Entered from the game, the
/// managers the game keeps across scenes serve the demo (a second copy would still start before it
/// destroys itself); loaded first, the scene brings its own, with the demo save in slot 0, which
/// only then has a button to change it.
/// </summary>
public static class Demos
{
	static readonly string[] GameHandlers = {
		"LoadScene", "LoadSceneOne", "Save", "FetchProfilePicture", "PrintFriends",
		"PrintInvitableFriends", "PrintNews", "PrintTime", "FetchMoreGames", "ShowAd", "FetchGifts"
	};

	public static void Register()
	{
		SceneManager.Register("Demo", Scene);
		SceneManager.Register("Two", () => Build.Object("Two"));
	}

	static T Manager<T>(string name) where T : Component
	{
		return Build.Object(name).AddComponent<T>();
	}

	public static void Scene()
	{
		Build.Camera();

		bool ownManagers = PlayFabManager.Instance == null;
		if (ownManagers) {
			DataManager data = Manager<DataManager>("DataManager");
			data.dataFiles.Add(new DataFile { fileName = "demo.dat", directory = "Demo", type = "SaveDataDemo", version = "1" });
			Manager<FacebookManager>("FacebookManager");
			Manager<PlayFabManager>("PlayFabManager");
			Manager<NetworkManager>("NetworkManager");
			Manager<PlayFabSyncManager>("PlayFabSyncManager");
		}
		Manager<SharedConfiguration>("SharedConfiguration");
		Manager<PurchaseManager>("PurchaseManager").productDefinitionList = Resources.Load<ProductDefinitionList>("Demo/ProductDefinitionList");
		Manager<PlayFabGiftManager>("PlayFabGiftManager");
		Manager<PlayFabPromoManager>("PlayFabPromoManager");
		PlayFabAdManager ads = Manager<PlayFabAdManager>("PlayFabAdManager");
		ads.cdn = "";
		PlayFabMoreGamesManager moreGames = Manager<PlayFabMoreGamesManager>("PlayFabMoreGamesManager");

		GameObject demo = Build.Object("GameManagerDemo");
		GameManagerDemo gameDemo = demo.AddComponent<GameManagerDemo>();
		gameDemo.moreGamesManager = moreGames;
		gameDemo.adManager = ads;
		Build.Done(demo);
		PromoHandlerDemo promoDemo = Manager<PromoHandlerDemo>("PromoHandlerDemo");
		Manager<DemoDemo>("DemoDemo");

		GameObject canvas = Build.Object("DemoCanvas");
		canvas.AddComponent<Canvas>();
		foreach (string handler in GameHandlers) {
			Build.Button(canvas, gameDemo, handler);
		}
		if (ownManagers) {
			Build.Button(canvas, gameDemo, "ModifyData");
		}
		Build.Button(canvas, gameDemo, "PurchaseProduct", "0");
		Build.Button(canvas, promoDemo, "GetPromoItems");
	}
}
