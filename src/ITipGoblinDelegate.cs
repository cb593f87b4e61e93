/// <summary>
/// Single callback, TipWasPressed, with no arguments and no result.
/// </summary>
public interface ITipGoblinDelegate {
	void TipWasPressed();
}
