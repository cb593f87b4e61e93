/*
 * Base for tutorial actions: loading stores the data and broadcasts a TutorialActionEvent with its
 * key, prefab and table, and exiting does nothing by default.
 */
using UnityEngine ;
using UnityEngine.EventSystems ;
using Bribedex ;

public class TutorialAction : MonoBehaviour {

	protected TutorialActionData data ;

	public virtual void LoadTutorialActionData(TutorialActionData data) {

		this.data = data ;

		Singleton<EventManager>.Instance.TriggerEvent(new TutorialActionEvent(data.key, data.prefab, data.table)) ;
	}

	public virtual void ExitTutorialAction() {

	}

}
