/// <summary>
/// Two members, Set and Increase; Set is value 0 and the default.
/// </summary>
public enum UnlockType {
	Set,
	Increase
}
