/*
 * Serializable tool definitions bundling several pieces. ToolKeys holds the save keys for unlock
 * and upgrade levels, and ToolAssets names the scroll and emblem sprites for three states.
 * ToolDetail adds per-level effect, duration and cooldown values plus two prefabs.
 */
using UnityEngine;

[System.Serializable]
public class ToolKeys {
	public string unlockKey;
	public string effectLevelKey;
	public string durationLevelKey;
	public string cooldownLevelKey;
}

[System.Serializable]
public class ToolAssets : Lanretor.AssetLocation.BundleLocation {
	public string scrollInactive;
	public string emblemInactive;
	public string scrollActive;
	public string emblemActive;
	public string scrollReady;
	public string emblemReady;
}

[System.Serializable]
public class ToolDetail {
	public string key;
	public string toolName;
	public ToolKeys toolKeys;
	public UpgradeString effect;
	public UpgradeString duration;
	public UpgradeString cooldown;
	public ToolAssets toolAssets;
	public GameObject burstPrefab;
	public GameObject glowPrefab;
}
