/// <summary>
/// Callbacks for becoming empty, becoming full, and a refill press.
/// </summary>
public interface IRefillable {
	void DidEmpty();
	void DidFull();
	void DidPressRefill();
}
