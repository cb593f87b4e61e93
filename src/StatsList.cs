/*
 * Asset of stats categories with a lookup from key to display label.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StatsList", menuName = "ScriptableObjects/StatsList")]
public class StatsList : ScriptableObject {

	[SerializeField]
	private StatsCategory[] statsList;

	public StatsCategory[] GetCategoryList() {
		return statsList;
	}

	/// <summary>
	/// Returns the first matching category's label, or null.
	/// </summary>
	public string GetLabelForKey(string key) {
		foreach (StatsCategory category in statsList) {
			if (category.key == key) {
				return category.label;
			}
		}
		return null;
	}
}
