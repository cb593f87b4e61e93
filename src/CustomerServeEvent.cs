/*
 * Event carrying a served-customer count, set once in its constructor.
 */
using UnityEngine;

public class CustomerServeEvent : GameEvent {

  public int customers;
  public CustomerServeEvent(int customers) {
    this.customers = customers;
  }
}
