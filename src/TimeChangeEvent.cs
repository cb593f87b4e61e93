/*
 * Event carrying a time value as a float, set on construction.
 */
using UnityEngine;

public class TimeChangeEvent : GameEvent {

  public float time;
  public TimeChangeEvent(float time) {
  	this.time = time;
  }
}
