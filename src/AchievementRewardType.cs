/// <summary>
/// Three achievement reward kinds, numbered 0 to 2 in listed order.
/// </summary>
public enum AchievementRewardType {
	Coins,
	RubyGems,
	SapphireGems
}
