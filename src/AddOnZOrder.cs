/*
 * A serializable pair of a string key and an integer z-order.
 */
using System;

[Serializable]
public class AddOnZOrder
{
	public string key;
	public int zOrder;
}
