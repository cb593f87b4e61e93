/*
 * Base for tutorial list assets. On enable, it indexes its tutorials by tutorialKey; EventForKey
 * looks one up, and EventIsPossible returns it only if it is enabled and not yet done. A
 * TutorialCondition counts as done once the saved level of its completeKey is above zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class TutorialList<T> : JSONScriptableObject where T : TutorialCondition
{
	[SerializeField]
	protected List<T> tutorials;

	[SerializeField]
	protected Hashtable tutorialTable;

	private void OnEnable()
	{
		this.tutorialTable = new Hashtable ();
		foreach (var item in this.tutorials) {
			// A repeated tutorialKey makes Hashtable.Add throw.
			this.tutorialTable.Add (item.tutorialKey, item);
		}
	}

	public T EventForKey(string key)
	{
		if (this.tutorialTable.ContainsKey (key)) {
			return (T)this.tutorialTable [key];
		}
		// Unknown keys give null rather than throwing.
		return null;
	}

	public T EventIsPossible(string key)
	{
		T data = this.EventForKey (key);
		if (data != null && data.isEnabled && data.IsDone (PlayerSaveData.Instance) == false) {
			return data;
		}

		return null;
	}
}

[System.Serializable]
public class TutorialCondition
{
	public string tutorialKey;
	public string completeKey;
	public TutorialData data;
	public bool isEnabled = true;

	virtual public bool IsDone(PlayerSaveData instance)
	{
		// A saved level of 1 or more counts as done; 0 means not done.
		return instance.LevelForKey (this.completeKey) > 0;
	}
}
