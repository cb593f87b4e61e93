using UnityEngine;

/// <summary>
/// The guest and gacha frames.
/// </summary>
public static class Guests
{
	public static void Register()
	{
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
	}
}
