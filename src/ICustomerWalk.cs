/// <summary>
/// Notified before and after a walk, each time with its target CustomerWalkState.
/// </summary>
public interface ICustomerWalk {
	void WillBeginWalking(CustomerWalkState targetState);
	void DidFinishWalking(CustomerWalkState targetState);
}
