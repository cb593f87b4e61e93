/// <summary>
/// Receives cup changes and cleaning per table position, plus wait signals.
/// </summary>
public interface ICupContentDelegate {
	void DidChangeCupContents(CupData data, int tablePosition);
	void CupIsCleaned(CupDetail detail, int tablePosition);
	void CupShouldWait();
	void CupFreeWait();
}
