/*
 * A serializable record that pairs an unlock key with an item key.
 */
using System;

[Serializable]
public class ItemKeySet
{
    public string unlockKey;
    public string itemKey;
}
