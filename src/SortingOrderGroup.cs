/// <summary>
/// Sorting orders of the three lanes walking customers use, behind the waiting customers (-100)
/// and the counter (-80).
/// </summary>
public enum SortingOrderGroup
{
	Walkway_1 = -130,
	Walkway_2 = -120,
	Walkway_3 = -110
}
