/*
 * Registry of snack details keyed by key, with a runtime list of available snack keys set from
 * outside.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[CreateAssetMenuAttribute(fileName = "SnackList", menuName = "ScriptableObjects/SnackList")]
public class SnackList : ScriptableObject {

	[SerializeField]
	private SnackDetail[] snackDetails;
	private Hashtable snackTable;
	private List<string> availableSnacks;

	void OnEnable() {
		snackTable = new Hashtable ();
		foreach (SnackDetail thisDetail in snackDetails) {
			// Each detail's OnStart runs before it is indexed; duplicate keys make Hashtable.Add
			// throw.
			thisDetail.OnStart ();
			snackTable.Add (thisDetail.key, thisDetail);
		}
	}

	public SnackDetail SnackDetailForKey(string key) {
		if (snackTable.ContainsKey (key)) {
			return (SnackDetail)snackTable [key];
		} else {
			return null;
		}
	}

	/// <summary>
	/// Picks among available keys only, returning null if the list is empty or the chosen key is
	/// unknown.
	/// </summary>
	public SnackDetail RandomSnackDetail() {
		if (availableSnacks.Count > 0) {
			return SnackDetailForKey (Balance.GetRandomValueFromList(availableSnacks));
		}
		return null;
	}

	/// <summary>
	/// Uses serialized order and ignores availability.
	/// </summary>
	public SnackDetail SnackDetailForIndex(int index) {
		return snackDetails [index];
	}

	public void SetAvailableSnacks(List<string> available) {
		availableSnacks = available;
	}

	/// <summary>
	/// Requires SetAvailableSnacks to have been called first.
	/// </summary>
	public bool AreSnacksLocked() {
		return availableSnacks.Count == 0;
	}
}
