/// <summary>
/// Hands out ShopItem objects by key and takes them back under that key.
/// </summary>
public interface IShopItemGroupSource {
	ShopItem ItemForKey(string key);
	void ReturnItemForKey(ShopItem item, string key);
}
