/// <summary>
/// Told when a position, special or not, frees up and when a Customer leaves.
/// </summary>
public interface ICustomerDelegate {
	void SpaceVacated(int position, bool special);
	void DidLeaveShop(Customer customer);
}
