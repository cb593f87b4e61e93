/*
 * Serializable float range min to max tied to a startDay–endDay span.
 */
using System;

[Serializable]
public class RangeSpecificFloatRange
{
	public int startDay;
	public int endDay;
	public float min;
	public float max;
}
