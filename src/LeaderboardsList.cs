/*
 * An asset holding leaderboard entries and returning one by position. An index outside the array
 * throws IndexOutOfRangeException.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LeaderboardsList", menuName = "ScriptableObjects/LeaderboardsList")]
public class LeaderboardsList : ScriptableObject
{
	[SerializeField]
	private LeaderboardData[] leaderboardsList;

	public LeaderboardData GetLeaderboardForIndex(int index)
	{
		return leaderboardsList[index];
	}
}
