/// <summary>
/// Receives each currency amount earned by type name, then a finishing key.
/// </summary>
public interface ICurrencyCallback {
	void DidEarnCurrency(string type, float value);
	void DidFinishEarn(string key);
}
