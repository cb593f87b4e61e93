/*
 * Keeps a queue of cups whose head, index 0, is left where it is. Every later cup is parented
 * here, scaled, and placed at increment times its distance behind the head: the second at the
 * origin, the third at increment. PeekCup and RemoveTop need at least one cup.
 */
using UnityEngine;
using System.Collections.Generic;

public class CupWaitList : MonoBehaviour {
	private List<Cup> cups;

	[SerializeField]
	private Vector3 scale;

	[SerializeField]
	private Vector3 increment;

	void Awake() {
		cups = new List<Cup>();
	}

	public void AddCup(Cup cup) {
		cups.Add(cup);
		
		UpdatePositions();
	}

	public void UpdatePositions() {
		for (int i = 1; i < cups.Count; ++i) {
			Cup cup = cups[i];
			cup.transform.SetParent(transform);
			cup.transform.localPosition = increment * (i - 1);
			cup.transform.localScale = scale;
		}
	}

	public Cup PeekCup() {
		return cups[0];
	}

	public void RemoveTop() {
		cups.Remove(cups[0]);

		UpdatePositions();
	}

	public bool IsEmpty() {
		return cups.Count == 0;
	}

	public int CupCount {
		get {
			return cups.Count;
		}
	}
}
