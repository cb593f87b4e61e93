/*
 * Event without data that EventLootFrame raises after the purchase modal closes.
 */
using UnityEngine;

public class PurchaseEventLootEvent : GameEvent
{
}
