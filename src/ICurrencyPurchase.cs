/// <summary>
/// Told which CurrencyType the player asked to get more of.
/// </summary>
public interface ICurrencyPurchase {
	void DidPressMore(CurrencyType type);
}
