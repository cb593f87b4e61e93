/// <summary>
/// What a bought product grants: quantity of the given kind, e.g. 2500 coins.
/// </summary>
public class InAppProduct {
	public string productId;
	public InAppType type;
	public int quantity;

	public InAppProduct(string productId, InAppType type, int quantity) {
		this.productId = productId;
		this.type = type;
		this.quantity = quantity;
	}
}
