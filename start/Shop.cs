using UnityEngine;

/// <summary>
/// The shop, venue upgrade and venue boost frames.
/// </summary>
public static class Shop
{
	public static void Register()
	{
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
	}
}
