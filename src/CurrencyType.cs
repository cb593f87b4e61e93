/// <summary>
/// Six currencies; Coins is an alias that shares Coin's value of 0.
/// </summary>
public enum CurrencyType {
	Coin,
	Ruby,
	Sapphire,
	SpringEggs,
	HalloweenPumpkins,
	ChristmasGifts,
	Coins = Coin
}
