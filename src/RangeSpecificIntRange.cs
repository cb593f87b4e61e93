/*
 * Serializable whole-number range min to max tied to a startDay–endDay span.
 */
using System;

[Serializable]
public class RangeSpecificIntRange
{
	public int startDay;
	public int endDay;
	public int min;
	public int max;
}
