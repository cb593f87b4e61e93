/// <summary>
/// Receives the CustomerSprite whose loading has finished, as its only argument.
/// </summary>
public interface ICustomerSpriteLoad {
	void DidFinishLoading(CustomerSprite sprite);
}
