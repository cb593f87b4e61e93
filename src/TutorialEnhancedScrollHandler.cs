/*
 * Enables or disables EnhancedScroller views in response to ActivateEnhancedScrollViews tutorial
 * events, using the pair matching and subscription in TutorialEventHandler.
 */
using UnityEngine ;
using EnhancedUI ;
using EnhancedUI.EnhancedScroller ;

[System.Serializable]
public class EnhancedScrollPair : TutorialEventPair {
	public EnhancedScroller scroller ;
}

public class TutorialEnhancedScrollHandler : TutorialEventHandler<EnhancedScrollPair> {

	protected override string UniversalKey () {
		return "ActivateEnhancedScrollViews" ;
	}

	protected override void OnDisable() {
		base.OnDisable() ;
	}
	
	protected override void OnEnable() {
		base.OnEnable() ;
	}

	protected override void DisablePair(EnhancedScrollPair pair) {
		base.DisablePair(pair) ;
		
		pair.scroller.enabled = false ;
		// A MenuSnapController on the same GameObject, when present, has its isEnabled flag kept
		// in step with the scroller; without one, only the scroller is toggled.
		MenuSnapController msc = pair.scroller.GetComponent<MenuSnapController>() ;
		if (msc != null) {
			msc.isEnabled = false ;
		}
	}
	
	protected override void EnablePair(EnhancedScrollPair pair) {
		base.EnablePair(pair) ;
		
		pair.scroller.enabled = true ;
		MenuSnapController msc = pair.scroller.GetComponent<MenuSnapController>() ;
		if (msc != null) {
			msc.isEnabled = true ;
		}
	}

}
