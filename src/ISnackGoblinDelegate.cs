/// <summary>
/// Single callback, SnackIsDragged, with no arguments and no result.
/// </summary>
public interface ISnackGoblinDelegate {
	void SnackIsDragged();
}
