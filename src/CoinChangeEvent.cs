/*
 * Event carrying a coin amount as a float, set on construction.
 */
using UnityEngine;

public class CoinChangeEvent : GameEvent {

  public float coins;
  public CoinChangeEvent(float coins) {
    this.coins = coins;
  }
}
