using UnityEngine;

/// <summary>
/// The save conflict, Facebook, get-save and quest reward frames.
/// </summary>
public static class Cloud
{
	public static void Register()
	{
	}

	public static void SetFramePrefabs(PPFrameManager manager)
	{
	}
}
