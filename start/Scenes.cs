using UnityEngine.SceneManagement;

/// <summary>
/// The scenes the code loads and the prefabs it instantiates, each registered with its builder.
/// </summary>
public static class Scenes
{
	public const string First = "Splash";

	public static void Register()
	{
		SceneManager.Register("Splash", Splash.Scene);
		Splash.RegisterPrefabs();
	}
}
