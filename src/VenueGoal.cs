/*
 * A venue goal: its key, text, the condition it checks and the amount needed.
 */
using UnityEngine;
using System;

[Serializable]
public class VenueGoal
{
	public string key;
	public string description;
	public string conditionKey;
	public float amountRequired;
}
