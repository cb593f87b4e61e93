/// <summary>
/// Five daily reward kinds, numbered 0 to 4 in listed order.
/// </summary>
public enum DailyRewardType {
	Coin,
	Ruby,
	Sapphire,
	Gems,
	Bag
}
