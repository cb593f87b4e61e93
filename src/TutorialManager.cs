/*
 * A singleton that runs tutorial sequences. It builds keys such as "VENUE{venue}_DAY{days}_START"
 * from save data, looks them up in the tutorial collection and, when one is found, stores it as
 * currentEvent and currentData and starts it. Shop entry falls back to the event collection's next
 * possible event. While a tutorial runs, the manager listens for TutorialConditionEvent and
 * forwards each key to currentData. Its collider turns taps into "DID_TAP_NEXT" events.
 * EndTutorial records the entry's completeKey as 1, saves, clears state and broadcasts the Ended
 * phase. A static Hashtable serves as a shared string store, and itemDict registers scene objects
 * by key.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BitStrap;
using Bribedex;

public class TutorialManager : Singleton<TutorialManager> 
{
	public TutorialCondition currentEvent;

	public static Hashtable dictionary;
	public Dictionary<string, GameObject> itemDict;

	public Canvas Canvas;
	public RectTransform marker;

	public TutorialData currentData;

	[SerializeField]
	private TutorialCollection collection;
	[SerializeField]
	private TutorialEventCollection eventCollection;

	private BoxCollider2D boxCollider;

	public void AddItem(string key, GameObject obj)
	{
		// An existing key is overwritten by the new object.
		itemDict[key] = obj;
	}

	public void RemoveItem(string key, GameObject obj)
	{
		// Removal is by key alone; the obj argument is not compared.
		if (itemDict.ContainsKey(key)) {
			itemDict.Remove (key);
		}
	}

	public GameObject GetObject(string key)
	{
		if (itemDict.ContainsKey (key)) {
			return itemDict [key];
		} else {
			return null;
		}
	}

	void Awake()
	{
		if (Instance != null)
		{
			// Only the registered instance initializes. Any other copy destroys its own
			// GameObject.
			if (Instance == this)
			{
				Initialize();
			}
			else
			{
				Destroy(this.gameObject);
			}
		}
	}

	public static void SetStringValue(string key, string value)
	{
		// Requires Initialize to have run, since dictionary is created there.
		dictionary [key] = value;
	}

	public static string GetStringForKey(string key)
	{
		if (dictionary.ContainsKey (key)) {
			// Values are cast to string; a missing key returns null.
			return (string)dictionary [key];
		} else {
			return null;
		}
	}

	private void Initialize()
	{	
		dictionary = new Hashtable ();
		itemDict = new Dictionary<string, GameObject> ();

		boxCollider = GetComponent<BoxCollider2D> ();
		// Taps stay off until StartTutorial enables the collider.
		DisableTap ();

		Canvas = GetComponent<Canvas> ();
		Canvas.worldCamera = Camera.main;

		EventManager.Instance.AddListener<LoadingFinishStart> (OnFinishStart);
	}	

	void OnDisable()
	{
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<LoadingFinishStart> (OnFinishStart);
		}
	}

	private void LoadData(TutorialData data)
	{
		currentData = data;
	}

	public void OnFinishStart(LoadingFinishStart finishStart)
	{
		// Re-assigned when loading finishes, so the canvas follows whatever Camera.main is at that
		// point.
		Canvas.worldCamera = Camera.main;
	}

	public bool HasCurrentDay()
	{
		bool hasDay = false;

		// For example, venue 2 and day 3 give "VENUE2_DAY3_START". This only reports whether such
		// an entry is possible; it starts nothing.
		string shopKey = "VENUE" + PlayerSaveData.Instance.GetCurrentVenue () + "_DAY" + PlayerSaveData.Instance.GetDaysForCurrentVenue () + "_START";

		TutorialInstanceCondition instanceCondition = collection.EventIsPossible (shopKey);

		return instanceCondition != null;
	}

	public void LoadCurrentDay()
	{
		bool hasDay = false;

		string shopKey = "VENUE" + PlayerSaveData.Instance.GetCurrentVenue () + "_DAY" + PlayerSaveData.Instance.GetDaysForCurrentVenue () + "_START";

		TutorialInstanceCondition instanceCondition = collection.EventIsPossible (shopKey);

		if (instanceCondition != null) {
			currentEvent = instanceCondition;
			LoadData (instanceCondition.data);
			StartTutorial ();
			hasDay = true;
		}
	}

	public void LoadEndDay()
	{
		bool hasDay = false;

		string shopKey = "VENUE" + PlayerSaveData.Instance.GetCurrentVenue () + "_DAY" + PlayerSaveData.Instance.GetDaysForCurrentVenue () + "_END";

		TutorialInstanceCondition instanceCondition = collection.EventIsPossible (shopKey);

		if (instanceCondition != null) {
			currentEvent = instanceCondition;
			LoadData (instanceCondition.data);
			StartTutorial ();
			hasDay = true;
		}
	}

	public void LoadEnterShop()
	{
		// Cleared first, so it stays null when neither a shop-entry tutorial nor a fallback event
		// is found.
		currentEvent = null;

		bool hasEvent = false;

		string shopKey = "VENUE" + PlayerSaveData.Instance.GetCurrentVenue () + "_DAY" + PlayerSaveData.Instance.GetDaysForCurrentVenue () + "_SHOPENTER";

		TutorialInstanceCondition instanceCondition = collection.EventIsPossible (shopKey);

		if (instanceCondition != null) {
			currentEvent = instanceCondition;
			LoadData (instanceCondition.data);
			StartTutorial ();
			hasEvent = true;
		}

		// The general event collection is consulted only when no venue/day shop-entry tutorial
		// applies.
		if (!hasEvent) {
			TutorialEventCondition eventCondition =  eventCollection.NextPossibleEvent ();

			if (eventCondition != null) {
				currentEvent = eventCondition;
				LoadData (eventCondition.data);
				StartTutorial ();
				hasEvent = true;
			}
		}
	}

	public bool HasShopTutorial()
	{
		string shopKey = "VENUE" + PlayerSaveData.Instance.GetCurrentVenue () + "_DAY" + PlayerSaveData.Instance.GetDaysForCurrentVenue () + "_SHOPENTER";
		// Uses the same order as LoadEnterShop, so it predicts whether that call would start
		// something.
		TutorialInstanceCondition instanceCondition =  collection.EventIsPossible (shopKey);
		if (instanceCondition == null) {
			TutorialEventCondition eventCondition =  eventCollection.NextPossibleEvent ();
			if (eventCondition != null) {
				return true;
			} else {
				return false;
			}
		} else {
			return true;
		}
	}


	public void OnMouseUpAsButton()
	{
		EventManager.Instance.TriggerEvent(new TutorialConditionEvent("DID_TAP_NEXT"));
	}
		
	public void StartTutorial()
	{
		// currentData must already be set by LoadData before this call.
		EventManager.Instance.AddListener<TutorialConditionEvent> (DidReceiveConditionEvent);

		GetComponent<BoxCollider2D> ().enabled = true;
		currentData.StartTutorial();
	}

	public void EndTutorial()
	{
		EventManager.Instance.RemoveListener<TutorialConditionEvent> (DidReceiveConditionEvent);

		GetComponent<BoxCollider2D> ().enabled = false;
		// Marks this tutorial complete in save data and saves before tearing down state.
		PlayerSaveData.Instance.SetKeyValue (currentEvent.completeKey, 1);
		PlayerManager.Instance.Save ();

		currentData.EndTutorial();
		currentData = null;
		currentEvent = null;

		// Other listeners learn of the end only after currentData and currentEvent are cleared.
		EventManager.Instance.TriggerEvent (new TutorialPhaseChange (TutorialPhase.Ended));
	}

	void OnLateUpdate()
	{
	}

	private void DidReceiveConditionEvent(TutorialConditionEvent conditionEvent)
	{
		// Events that arrive after EndTutorial has cleared currentData are ignored.
		if (currentData != null) {
			currentData.DidReceiveEvent (conditionEvent.eventKey);
		}
	}

	public void EnableTap()
	{
		boxCollider.enabled = true;
	}

	public void DisableTap()
	{
		boxCollider.enabled = false;
	}
}

/// <summary>
/// Broadcast with TutorialPhase.Ended when a tutorial finishes.
/// </summary>
public class TutorialPhaseChange : GameEvent
{
	public TutorialPhase state;

	public TutorialPhaseChange(TutorialPhase state)
	{
		this.state = state;
	}
}

public class TutorialConditionEvent : GameEvent
{
	public string eventKey;

	public TutorialConditionEvent(string key)
	{
			eventKey = key;
	}
}

/// <summary>
/// Carries an action key with a prefab and a key/value table. TutorialSaver handles the
/// "SaveParameterValue" key.
/// </summary>
public class TutorialActionEvent : GameEvent
{
	public GameObject prefab;
	public string eventKey;
	public ActionSearchTable table;

	public TutorialActionEvent(string key, GameObject prefab, ActionSearchTable table)
	{
		this.prefab = prefab;
		this.eventKey = key;
		this.table = table;
	}
}
