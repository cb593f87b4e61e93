/// <summary>
/// What an in-app product grants; Coins is 0 and so the default.
/// </summary>
public enum InAppType {
	Coins,
	Gems,
	RemoveAds,
	EventLoot
}
