/// <summary>
/// A random order layer: the fill, and which add-ons the order also asks for.
/// </summary>
public class FillExtended
{
	public Fill fill;
	public bool condiment;
	public bool garnish;
	public bool rune;
}
