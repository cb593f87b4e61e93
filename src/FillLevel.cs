/// <summary>
/// Four fill states from Full down to Empty; Full is 0, the default.
/// </summary>
public enum FillLevel {
	Full,
	Half,
	NearEmpty,
	Empty
}
