/*
 * Identifies a customer's look by race, preset and skin strings; both Equals overloads compare all
 * three by value, with null matching null, so keys built separately for the same look are equal.
 */
using System;
using UnityEngine;
using Bribedex;

[System.Serializable]
public class CustomerKey
{
	public string raceKey;
	public string presetKey;
	public string skinKey;

	public CustomerKey(string raceKey, string presetKey = null, string skinKey = null)
	{
		this.raceKey = raceKey;
		this.presetKey = presetKey;
		this.skinKey = skinKey;
	}

	public override bool Equals(object obj)
	{
		if (obj == null)
		{
			return false;
		}

		CustomerKey key = obj as CustomerKey;

		if (key == null)
		{
			return false;
		}

		return (raceKey == key.raceKey && presetKey == key.presetKey && skinKey == key.skinKey);
	}

	public bool Equals(CustomerKey p)
	{
		if (p == null)
		{
			return false;
		}
		return (raceKey == p.raceKey && presetKey == p.presetKey && skinKey == p.skinKey);
	}
}
