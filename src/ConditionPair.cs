/*
 * Serializable record pairing a key with an unlock type, defaulting to Set, and a level.
 */
using System;
using UnityEngine;

[Serializable]
public class ConditionPair
{
    public string key;
    public UnlockType type = UnlockType.Set;
    public int level;
}
