/*
 * Stores daily task definitions, offers lookup by key, and picks a random task among those whose
 * venuesNeeded is no more than the venues unlocked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DailyTaskList", menuName = "ScriptableObjects/DailyTaskList")]
public class DailyTaskList : ScriptableObject {

	[SerializeField] private DailyTaskData[] dailyTaskList;

	private Hashtable dailyTaskTable;

	private void OnEnable()
	{
		dailyTaskTable = new Hashtable();
		foreach (DailyTaskData data in dailyTaskList)
		{
			// Duplicate task keys make Hashtable.Add throw.
			dailyTaskTable.Add(data.key, data);
		}
	}

	/// <summary>
	/// An unknown key returns null.
	/// </summary>
	public DailyTaskData GetDailyTaskForKey(string key)
	{
		return (DailyTaskData) dailyTaskTable[key];
	}

	/// <summary>
	/// For example, with venuesUnlocked 2 and tasks needing 1, 2 and 3, the first two qualify and
	/// one is picked uniformly. At least one task must qualify, or the indexing into the empty list
	/// throws.
	/// </summary>
	public string GetRandomDailyTask(int venuesUnlocked)
	{
		List<DailyTaskData> availableList = new List<DailyTaskData>();
		foreach (DailyTaskData task in dailyTaskList)
		{
			if (task.venuesNeeded <= venuesUnlocked)
			{
				availableList.Add(task);
			}
		}
		return availableList[UnityEngine.Random.Range(0, availableList.Count)].key;
	}

	public DailyTaskData[] TaskList {
		get {
			return dailyTaskList;
		}
	}
}

[Serializable]
public class DailyTaskData
{
	public string key;
	public  string description;
	public string dayDataTracked;
	public int quantity;
	public int venuesNeeded;
}
