using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The MapScene: the map hub with its venues, and the frames opened from it.
/// </summary>
public static class Map
{
	public static void Register()
	{
		SceneManager.Register("MapScene", Scene);
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
	}

	public static void Scene()
	{
		Build.Camera();
	}
}
