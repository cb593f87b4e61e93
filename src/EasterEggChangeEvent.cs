/*
 * Event carrying an easter egg count, set once in its constructor.
 */
using UnityEngine;

public class EasterEggChangeEvent : GameEvent {

  public int easterEggs;
  public EasterEggChangeEvent(int easterEggs) {
    this.easterEggs = easterEggs;
  }
}
