/*
 * Picks which event-driven tutorial to show next from saved player progress. NextPossibleEvent
 * walks the tutorials in list order and returns the first one that is enabled, not done and passes
 * its show conditions. On the way, it marks unfinished tutorials whose auto-complete conditions
 * pass as complete by setting their completeKey to 1. Conditions have two levels: each
 * EventConditionList combines its key/level checks with its own type, and the lists are combined
 * with the tutorial's comparator.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(fileName = "TutorialEventCollection", menuName = "ScriptableObjects/TutorialEventCollection")]
public class TutorialEventCollection : TutorialList<TutorialEventCondition>
{

	public TutorialEventCondition NextPossibleEvent()
	{
		foreach (var tutorial in this.tutorials) {
			var disableComp = !tutorial.IsDone (PlayerSaveData.Instance);
			var showComp = tutorial.ShouldTrigger (PlayerSaveData.Instance);
			// An enabled tutorial that passes its show check is returned before the auto-complete
			// branch is considered, even if it would also auto-complete; disabled ones can still
			// be auto-completed.
			if (tutorial != null && tutorial.isEnabled &&
			    !tutorial.IsDone (PlayerSaveData.Instance) &&
			    tutorial.ShouldTrigger (PlayerSaveData.Instance)) {
				return tutorial;
			} else if (!tutorial.IsDone (PlayerSaveData.Instance) &&
				tutorial.ShouldAutoComplete (PlayerSaveData.Instance)) {

				PlayerSaveData.Instance.SetKeyValue (tutorial.completeKey, 1);
			} 
		}

		return null;
	}
}

[System.Serializable]
public class TutorialEventCondition : TutorialCondition
{
	public List<EventConditionList> showConditions;
	public ComparatorType showComparator;

	public List<EventConditionList> autoCompleteConditions;
	public ComparatorType autoCompleteComparator;

	public bool ShouldTrigger(PlayerSaveData instance)
	{
		return this.EvaluateList (instance, this.showConditions, this.showComparator, true);
	}

	/// <summary>
	/// Lists [A And B] and [C] with comparator Or give (A &amp;&amp; B) || C. An empty
	/// conditionList returns defaultReturn, which is true for showing and false for auto-complete;
	/// an empty inner list yields false.
	/// </summary>
	public bool EvaluateList(PlayerSaveData instance, List<EventConditionList> conditionList, ComparatorType comparator, bool defaultReturn = false)
	{
		bool result = defaultReturn;
		bool firstTime = true;

		foreach (var list in conditionList) {
			bool subResult = false;
			bool firstCondition = true;

			foreach (var condition in list.conditionPairs) {
				if (firstCondition) {
					firstCondition = false;
					subResult = condition.Evaluate (instance);
				} else {
					// A list type other than And or Or keeps only the first condition's result.
					switch (list.type) {
					case ComparatorType.And:
						subResult = subResult && condition.Evaluate (instance);
						break;
					case ComparatorType.Or:
						subResult = subResult || condition.Evaluate (instance);
						break;
					}
				}
			}

			if (firstTime) {
				firstTime = false;
				result = subResult;
			} else {
				// Likewise, an outer comparator other than And or Or leaves the running result
				// unchanged.
				switch (comparator) {
				case ComparatorType.And:
					result = result && subResult;
					break;
				case ComparatorType.Or:
					result = result || subResult;
					break;
				}
			}
		}

		return result;
	}

	virtual public bool ShouldAutoComplete(PlayerSaveData instance)
	{
		return this.EvaluateList(instance, this.autoCompleteConditions, this.autoCompleteComparator);
	}

	override public bool IsDone(PlayerSaveData instance)
	{
		return base.IsDone (instance);
	}
}

[System.Serializable]
public class EventConditionList
{
	public List<EventConditionPair> conditionPairs;
	public ComparatorType type;
}

[System.Serializable]
public class EventConditionPair
{
	public string key;
	public int level;
	public ConditionPairType type = ConditionPairType.Equal;

	public bool Evaluate(PlayerSaveData instance)
	{
		// With level 3 and type GreaterThanEqual, a saved level of 4 passes and 2 fails.
		int value = instance.LevelForKey (this.key);
		switch (this.type) {
		case ConditionPairType.Equal:
			return value == this.level;
		case ConditionPairType.Greater:
			return value > this.level;
		case ConditionPairType.GreaterThanEqual:
			return value >= this.level;
		case ConditionPairType.Less:
			return value < this.level;
		case ConditionPairType.LessThanEqual:
			return value <= this.level;
		}
		// Reached only for a type none of the cases above handle.
		return false;
	}
}
