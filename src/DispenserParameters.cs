using UnityEngine;

/// <summary>
/// Value class that contains the settings for drink dispensers
/// </summary>
[System.Serializable]
public class DispenserParameters
{
    /// <summary>
    /// Key of the drink filled by this dispenser
    /// </summary>
    public short fillKey;

    /// <summary>
    /// The price of the drink dispensed
    /// </summary>
	public float price;

    /// <summary>
    /// Restock rate of the dispenser.  stored per second.
    /// </summary>
	public float restockRate;

    /// <summary>
    /// Capacity of the dispenser before it just stays full
    /// </summary>
	public int capacity;

    /// <summary>
    /// Fill speed

    /// </summary>
	public float fillRate;

    /// <summary>
    /// Price to discard a full dispenser
    /// </summary>
	public float discardCost;

    /// <summary>
    /// Price to refill the dispenser
    /// </summary>
	public float refillCost;

    /// <summary>
    /// Amount of patience increment gained with each fill of the drink
    /// </summary>
	public float patienceRefill;

    /// <summary>
    /// The drink particle origin
    /// </summary>
    public Vector3 particlePosition;
    /// <summary>
    /// A tint used for the bubble color of this dispenser
    /// </summary>
    public Color bubbleColor;

    /// <summary>
    /// Override == operator to test value equality of two dispenser parameter types
    /// </summary>
    /// <param name="a">the first DispenserParameters value</param>
    /// <param name="b">a second DispenserParameters value</param>

    /// <returns>if all the values are the same</returns>
    public static bool operator == (DispenserParameters a, DispenserParameters b)
    {
        // The same reference, including both null, counts as equal without comparing any fields.
        if (System.Object.ReferenceEquals (a, b))
        {
            return true;
        }

        // Casting to object compares references and avoids calling this operator again; exactly
        // one null means unequal.
        if (((object)a == null) || ((object)b == null))
        {
            return false;
        }

        // Floats compare exactly, Unity's Vector3 == allows a tiny tolerance, and bubbleColor is
        // not compared, so parameters differing only in tint count as equal.
        return a.fillKey == b.fillKey &&
        a.price == b.price &&
        a.restockRate == b.restockRate &&
        a.capacity == b.capacity &&
        a.fillRate == b.fillRate &&
        a.discardCost == b.discardCost &&
        a.refillCost == b.refillCost &&
        a.patienceRefill == b.patienceRefill &&
        a.particlePosition == b.particlePosition;
    }

    /// <summary>
    /// Override != operator to test value inequality of two dispenser parameter types
    /// </summary>
    /// <param name="a">the first DispenserParameters value</param>
    /// <param name="b">the second DispenserParameters value</param>
    /// <returns>if the values are not all the same</returns>
    public static bool operator != (DispenserParameters a, DispenserParameters b)
    {
        // Built on == so both operators always agree, including for nulls.
        return !(a == b);
    }
}
