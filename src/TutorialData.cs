/*
 * Runs a tutorial as a sequence of states held in a ScriptableObject. StartTutorial indexes state
 * keys and enters state 0; each state spawns its action prefabs on enter and destroys them on
 * exit. DidReceiveEvent advances to the next state when an event matches the exit condition, or
 * jumps to a named state through navigation pairs. Stepping past the last state ends the tutorial
 * through TutorialManager. StartTutorial must run before DidReceiveEvent, which depends on the key
 * table it builds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "TutorialData", menuName = "ScriptableObjects/TutorialData")]
public class TutorialData : JSONScriptableObject
{
	public Hashtable stateIndexTable;
	public List<TutorialState> states;

	private TutorialState currentState;
	private int currentIndex;

	public void StartTutorial()
	{
		this.stateIndexTable = new Hashtable ();
		for (int i = 0; i < this.states.Count; ++i) {
			TutorialState state = this.states [i];
			// Maps each state's key to its list index for navigation jumps; a repeated key makes
			// Add throw.
			this.stateIndexTable.Add (state.key, i);
		}

		this.currentIndex = 0;
		this.currentState = null;

		NavigateToState (0);
	}

	public void EndTutorial()
	{
		this.stateIndexTable.Clear ();
		this.stateIndexTable = null;
	}

	private void NavigateToState(int index)
	{
		// Exit runs before entry, so the old state's action objects are destroyed before new ones
		// spawn.
		if (this.currentState != null) {
			this.currentState.OnExit ();
			this.currentState = null;
		}

		this.currentIndex = index;
		// An index at or past the end, including any index on an empty state list, ends the
		// tutorial instead of entering a state.
		if (this.currentIndex < states.Count) {
			this.currentState = states [this.currentIndex];
			this.currentState.OnEnter ();

			// Only the DID_TAP_NEXT exit condition turns tapping on; every other state turns it
			// off.
			if (this.currentState.exitCondition == "DID_TAP_NEXT") {
				Bribedex.Singleton<TutorialManager>.Instance.EnableTap ();
			} else {
				Bribedex.Singleton<TutorialManager>.Instance.DisableTap ();
			}

			// A state with no exit condition advances as soon as its actions spawn, so a run of
			// such states is passed through recursively within one call.
			if (this.currentState.exitCondition == null || this.currentState.exitCondition == string.Empty) {
				this.NextState ();
			}
		} else {
			Bribedex.Singleton<TutorialManager>.Instance.EndTutorial ();
		}
	}

	private void NextState()
	{
		NavigateToState (this.currentIndex + 1);
	}

	public void DidReceiveEvent(string eventName)
	{
		if (this.currentState != null) {
			// The exit condition is checked first, so it takes precedence over a navigation pair
			// for the same event.
			if (eventName == this.currentState.exitCondition) {
				this.NextState ();
			} else {
				string navState = this.currentState.NavigateWithEvent (eventName);
				if (navState != null) {
					// The target key must exist in stateIndexTable; the jump may go backward or
					// forward.
					int nextIndex = (int)this.stateIndexTable [navState];
					this.NavigateToState (nextIndex);
				}
			}
		}
	}

}

[System.Serializable]
public class TutorialState
{
	public string key;

	public TutorialActionData[] actionData;
	private List<TutorialAction> actions;

	public string exitCondition;

	public ActionKeyPair[] navigationConditions;

	public TutorialState()
	{
		this.actions = new List<TutorialAction> ();
	}

	/// <summary>
	/// Clears the action list, then instantiates each action prefab in actionData order, naming it
	/// by its key and loading its data.
	/// </summary>
	public void OnEnter()
	{
		this.actions.Clear ();

		foreach(var item in this.actionData) {
			this.GetObject<TutorialAction> (item);
		}
	}

	public void OnExit()
	{
		// Each action gets ExitTutorialAction before its object is destroyed.
		foreach(TutorialAction item in this.actions) {
			item.ExitTutorialAction ();
			GameObject.Destroy (item.gameObject);
		}
		this.actions.Clear ();
	}

	private GameObject GetObject<T>(TutorialActionData data) where T : TutorialAction
	{
		GameObject go = GameObject.Instantiate (data.prefab);
		go.name = data.key;
		// The prefab must carry a TutorialAction component, since its data is loaded right away.
		TutorialAction tutAction = go.GetComponent<TutorialAction> ();
		tutAction.LoadTutorialActionData (data);
		actions.Add (tutAction);

		return go;
	}

	public string NavigateWithEvent(string eventName)
	{
		// The first pair whose key matches wins; null means the event has no jump.
		foreach (var item in this.navigationConditions) {
			if (item.key == eventName) {
				return item.value;
			}
		}
		return null;
	}
}

[System.Serializable]
public class TutorialActionData
{
	[SerializeField]
	public string key;
	[SerializeField]
	public ActionSearchTable table;
	[SerializeField]
	public GameObject prefab;
}

/// <summary>
/// A small key/value store over a serializable list, searched linearly and enumerable over its
/// ActionKeyPair entries.
/// </summary>
[System.Serializable]
public class ActionSearchTable : System.Collections.IEnumerable
{
	public System.Collections.Generic.List<ActionKeyPair> table;

	public bool ContainsKey(string key)
	{
		foreach (var pair in this.table) {
			if (pair.key == key) {
				return true;
			}
		}
		return false;
	}

	public string GetValueForKey(string key)
	{
		foreach (var pair in this.table) {
			if (pair.key == key) {
				return pair.value;
			}
		}
		return null;
	}

	public void SetValueForKey(string key, string value)
	{
		bool found = false;
		foreach (var pair in this.table) {
			if (pair.key == key) {
				// Every pair with this key is updated, not just the first; a new pair is appended
				// only when none matched.
				pair.value = value;
				found = true;
			}
		}
		if (!found) {
			this.table.Add (new ActionKeyPair (key, value));
		}
	}

	public void RemoveValueForKey(string key)
	{
		int i = 0;
		while (i < this.table.Count) {
			var pair = this.table [i];
			if (pair.key == key) {
				// The index is not advanced after a removal because later entries shift down, so
				// every pair with the key is removed.
				this.table.Remove(pair);
			} else {
				i++;
			}
		}
	}

	public void Clear()
	{
		this.table.Clear ();
	}

	public int Count
	{
		get {
			return this.table.Count;
		}
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return this.table.GetEnumerator ();
	}
}

[System.Serializable]
public class ActionKeyPair
{
	public string key;
	public string value;

	public ActionKeyPair(string key, string value)
	{
		this.key = key;
		this.value = value;
	}
}
