using UnityEngine;

/// <summary>
/// The MapScene: the map hub with its venues, and the frames opened from it.
/// </summary>
public static class Map
{
	public static void Register()
	{
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
	}
}
