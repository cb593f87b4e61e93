/*
 * Serializable day span, startDay to endDay, paired with a chance held as a PreferenceString.
 */
using System;

[Serializable]
public class OrderProgression
{
	public int startDay;
	public int endDay;
	public PreferenceString chance;
}
