/*
 * Registry of tool details keyed by key.
 */
using UnityEngine;
using System.Collections;
using Lanretor;

[CreateAssetMenu(fileName = "ToolList", menuName = "ScriptableObjects/ToolList")]
public class ToolList : ScriptableObject {

	[SerializeField]
	private ToolDetail[] toolDetails;
	private Hashtable toolTable;

	/// <summary>
	/// Duplicate tool keys make Hashtable.Add throw.
	/// </summary>
	void OnEnable() {
		toolTable = new Hashtable ();
		foreach (ToolDetail thisTool in toolDetails) {
			toolTable.Add (thisTool.key, thisTool);
		}
	}

	/// <summary>
	/// Unknown keys give null.
	/// </summary>
	public ToolDetail ToolDetailForKey(string key) {
		if (toolTable.ContainsKey (key)) {
			return (ToolDetail)toolTable [key];
		} else {
			return null;
		}
	}
}
