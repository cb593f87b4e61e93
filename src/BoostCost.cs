/*
 * An empty serializable class with no fields or members.
 */
using System;

[Serializable]
public class BoostCost
{
}
