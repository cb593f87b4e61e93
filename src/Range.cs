/*
 * Serializable pair of whole-number bounds named min and max.
 */
using System;

[Serializable]
public class Range
{
	public int min;
	public int max;
}
