/*
 * A serializable pair of a string key and an integer chance.
 */
using System;

[Serializable]
public class CustomerChance
{
	public string key;
	public int chance;
}
