/*
 * Exposes a serialized array of daily rewards, each a reward type and a quantity.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "DailyRewardList", menuName = "ScriptableObjects/DailyRewardList")]
public class DailyRewardList : ScriptableObject {

	[SerializeField] private DailyRewardData[] dailyRewardList;

	/// <summary>
	/// Returns the serialized array itself, so changes made through it change the asset's data.
	/// </summary>
	public DailyRewardData[] GetRewardList()
	{
		return dailyRewardList;
	}
}

[Serializable]
public class DailyRewardData
{
	public DailyRewardType rewardType;
	public int quantity;
}
