/// <summary>
/// Scroll entry lifecycle: visible, unload, select, and deselect, animated by default.
/// </summary>
public interface IScrollItem {
	void DidBecomeVisible();
	void UnloadItem();
	void DidSelect();
	void DidDeselect(bool animated = true);
}
