/*
 * StatsPanel shows label beside the value saved under VENUE{n}_ plus key.
 */
using System;

[Serializable]
public class StatsCategory
{
	public string key;
	public string label;
}
