/// <summary>
/// Two add-on kinds, Condiment (0) and Garnish (1), in listed order.
/// </summary>
public enum AddOnType {
	Condiment,
	Garnish
}
