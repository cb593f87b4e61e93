/// <summary>
/// One platform leaderboard; the ids name it on each store, as AchievementsData's do.
/// </summary>
[System.Serializable]
public class LeaderboardData {
	public string name;
	public string storeId;
	public string googlePlayId;
}
