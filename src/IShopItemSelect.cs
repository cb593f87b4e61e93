/// <summary>
/// Receives the chosen ShopUpgradeItemGroup or the single chosen ShopUpgradeItem.
/// </summary>
public interface IShopItemSelect {
	void DidSelectItemGroup(ShopUpgradeItemGroup itemGroup);
	void DidSelectItem(ShopUpgradeItem item);
}
