/// <summary>
/// Checks, prices and buys a key at a level, with transaction start and end calls.
/// </summary>
public interface IShopPurchase {
	bool CanBuyKey(string key, int level);
	void BuyKey(string key, int level);
	int PriceForKey(string key, int level);
	void StartTransaction();
	void EndTransaction();
}
