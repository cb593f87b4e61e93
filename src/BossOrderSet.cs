using System;

/// <summary>
/// Boss order sizes, one entry per boss appearance.
/// </summary>
[Serializable]
public class BossOrderSet
{
	public UpgradeString potions;
	public UpgradeString layers;
	public UpgradeString maxEssences;
	public UpgradeString maxAddOns;
	public UpgradeString snacks;
}
