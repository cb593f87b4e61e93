/// <summary>
/// Cast from a layer count, so each value equals its number of layers.
/// </summary>
public enum CupSize {
	Small = 1,
	Medium = 2,
	Large = 3
}
