using UnityEngine;

/// <summary>
/// The Game scene: a day in a venue, and the prefabs the day instantiates.
/// </summary>
public static class GameDay
{
	public static void Register()
	{
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
	}
}
