/// <summary>
/// A plain holder of five integer counts for one boss order.
/// </summary>
public class BossOrder
{
	public int potions;
	public int layers;
	public int maxEssences;
	public int maxAddOns;
	public int snacks;
}
