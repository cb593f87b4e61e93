/*
 * Switches listed Behaviour components on or off when a tutorial event keyed ActivateComponents
 * arrives, using the matching and subscription logic of TutorialEventHandler.
 */
using UnityEngine ;

[System.Serializable]
public class ComponentPair : TutorialEventPair {
	public Behaviour behaviour ;
}

public class TutorialComponentHandler : TutorialEventHandler<ComponentPair> {

	protected override string UniversalKey () {
		return "ActivateComponents" ;
	}

	/// <summary>
	/// These overrides only forward to the base subscription handling.
	/// </summary>
	protected override void OnDisable() {
		base.OnDisable() ;
	}

	protected override void OnEnable() {
		base.OnEnable() ;
	}

	protected override void DisablePair(ComponentPair pair) {
		base.DisablePair(pair) ;

		pair.behaviour.enabled = false ;
	}

	protected override void EnablePair(ComponentPair pair) {
		base.EnablePair(pair) ;

		pair.behaviour.enabled = true ;
	}

}
