/// <summary>
/// Receives the touches a GenericButton turns into highlight, unhighlight and press.
/// </summary>
public interface IGenericButtonDelegate {
	void DidPressButton(GenericButton button);
	void OnHighlightButton(GenericButton button);
	void OnUnhighlightButton(GenericButton button);
}
