/// <summary>
/// Five order kinds; None is value 0 and so the default.
/// </summary>
public enum OrderType {
	None,
	Cup,
	Snack,
	Booster,
	EvilEyeFlag
}
