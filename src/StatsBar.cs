/*
 * Holds one stats bar's texts, height, value and running animation coroutine.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsBar : MonoBehaviour {
    public Text amount;
    public Text label;

    public float height;
    public int value;
    public Coroutine animationRoutine;
}
