/// <summary>
/// Badge kind for an in-app item; None is 0 and so the default.
/// </summary>
public enum InAppBadgeType {
	None,
	MostPopular,
	BestValue,
	FiftyOff
}
