/// <summary>
/// Two add-on placements, Drink (0) and Snack (1), in listed order.
/// </summary>
public enum AddOnPlacement {
	Drink,
	Snack
}
