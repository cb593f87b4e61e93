/*
 * Generic base for components that toggle keyed items on tutorial events. While enabled it listens
 * for TutorialActionEvent. When an event's key equals UniversalKey, it walks the event's table and
 * calls EnablePair or DisablePair, which subclasses override to do the toggling.
 */
using UnityEngine ;
using System.Collections.Generic ;
using Bribedex ;

[System.Serializable]
public class TutorialEventPair {
	public string key ;
}

public class TutorialEventHandler<T> : MonoBehaviour where T : TutorialEventPair {

	[SerializeField] protected List<T> pairs ;

	protected virtual string UniversalKey () {
		return "ActivateHandlers" ;
	}

	protected virtual void OnEnable() {
		Singleton<EventManager>.Instance.AddListener<TutorialActionEvent>(TutorialEventReceived) ;
	}

	protected virtual void OnDisable() {
		if (Singleton<EventManager>.Instance != null) {
			Singleton<EventManager>.Instance.RemoveListener<TutorialActionEvent>(TutorialEventReceived) ;
		}
	}

	protected virtual void DisablePair(T pair) {

	}

	protected virtual void EnablePair(T pair) {

	}

	public void TutorialEventReceived(TutorialActionEvent tutorialEvent) {

		if (tutorialEvent.eventKey == UniversalKey()) {
			// Entries apply in table order, so {ALL: false, Shop: true} disables every pair and
			// then re-enables only the pair keyed Shop; values that fail bool.TryParse count as
			// false.
			foreach (ActionKeyPair akp in tutorialEvent.table) {
				if (akp.key == "ALL") {
					bool all ; bool.TryParse(akp.value, out all) ;
					foreach (T pair in pairs) {
						if (pair != null) {
							if (all) {
								EnablePair(pair) ;
							}
							else {
								DisablePair(pair) ;
							}
						}
					}
				}
				else {
					bool found ; bool.TryParse(akp.value, out found) ;
					foreach (T pair in pairs) {
						if (akp.key == pair.key) {
							if (pair != null) {
								if (found) {
									EnablePair(pair) ;
								}
								else {
									DisablePair(pair) ;
								}
							}
							// Only the first pair with a matching key is affected.
							break ;
						}
					}
				}
			}
		}
	}

}
