/*
 * Handles TutorialActionEvent with the "SaveParameterValue" key. It writes each key/value pair in
 * the table as an integer into player save data, then saves once.
 */
using UnityEngine;
using UnityEngine.UI;
using BitStrap;
using Bribedex;

public class TutorialSaver : MonoBehaviour 
{

	protected virtual void OnEnable () {
		EventManager.Instance.AddListener<TutorialActionEvent> (TutorialEventReceived);
	}

	protected virtual void OnDisable () {
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<TutorialActionEvent> (TutorialEventReceived);
		}
	}

	public void TutorialEventReceived(TutorialActionEvent tutorialEvent)
	{
		if (tutorialEvent.eventKey == "SaveParameterValue") {
			foreach (ActionKeyPair pair in tutorialEvent.table) {
				int value;
				// A value that fails to parse is stored as 0, because TryParse sets the output to
				// 0 on failure.
				int.TryParse (pair.value, out value);

				PlayerSaveData.Instance.SetKeyValue (pair.key, value);
			}
			PlayerManager.Instance.Save ();
		}
	}
}
