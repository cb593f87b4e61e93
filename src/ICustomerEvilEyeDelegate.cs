/// <summary>
/// Single parameterless callback, CustomerHasLeft, with no return value.
/// </summary>
public interface ICustomerEvilEyeDelegate {
	void CustomerHasLeft();
}
