/// <summary>
/// Asked to buy an item given only its product id string.
/// </summary>
public interface IInAppItemSource {
	void BuyItem(string productId);
}
