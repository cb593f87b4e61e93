/// <summary>
/// Two guest rarities; Regular is 0 and so the default value.
/// </summary>
public enum GuestRarity {
	Regular,
	Common
}
