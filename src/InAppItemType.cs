/// <summary>
/// Item kinds for an in-app product; Regular is the only value.
/// </summary>
public enum InAppItemType {
	Regular
}
