/*
 * Serialized names of the keys for a rune's unlock, quality level and cooldown level.
 */
using UnityEngine;
using System;

[Serializable]
public class RuneKeys
{
	public string unlockKey;
	public string qualityLevelKey;
	public string cooldownLevelKey;
}
