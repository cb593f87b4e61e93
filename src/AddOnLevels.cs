/// <summary>
/// This is a struct, so each holder gets its own copy of the three levels.
/// </summary>
public struct AddOnLevels {
	public int priceLevel;
	public int restockLevel;
	public int capacityLevel;
}
