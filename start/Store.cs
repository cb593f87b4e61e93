using UnityEngine;

/// <summary>
/// The in-app store, loot chest, remove-ads and offers frames, and the managers they use.
/// </summary>
public static class Store
{
	public static void Register()
	{
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
	}
}
