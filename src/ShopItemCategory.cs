/// <summary>
/// Two shop categories, Items and Venues; Items is the default value 0.
/// </summary>
public enum ShopItemCategory {
	Items,
	Venues
}
