/// <summary>
/// Single callback, AcceptedTip, with no arguments and no result.
/// </summary>
public interface ITipDelegate {
	void AcceptedTip();
}
