using UnityEngine;
using Lanretor.AssetLocation;

[System.Serializable]
public class AchievementsData {
	public string key;
	public string name;
	public string description;
	public string storeId;
	public string googlePlayId;
	public AssetLocation icon;
	public int reward;
	public AchievementRewardType rewardType;
    /// <summary>
    /// A stat key read through GetStatInt. It is compared against amountRequired to decide whether
    /// the achievement can be claimed.
    /// </summary>
    public string conditionKey; // refers to what the starting value is based on (i.e. want to buy 50 coins, the value is what the user currently has and increments from there

	/// <summary>
	/// This is a float, so it must be non-zero for the progress-bar division in Refresh.
	/// </summary>
	public float amountRequired;
	public AchievementParticleType particleType;
    public bool hidden;
}
