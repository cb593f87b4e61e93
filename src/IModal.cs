/// <summary>
/// Receives confirm and close events, each with the BasicModal that raised it.
/// </summary>
public interface IModal {
	void DidPressConfirm(BasicModal modal);
	void DidCloseModal(BasicModal modal);
}
