/*
 * Serializable single whole number tied to a startDay–endDay span.
 */
using System;

[Serializable]
public class RangeSpecificInt
{
	public int startDay;
	public int endDay;
	public int value;
}
