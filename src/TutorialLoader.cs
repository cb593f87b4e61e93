/*
 * While enabled, listens for the LoadingFinishEnd event and then asks TutorialManager to
 * LoadEnterShop.
 */
using UnityEngine ;
using Bribedex ;

public class TutorialLoader : MonoBehaviour {


	void OnEnable() {
		Singleton<EventManager>.Instance.AddListener<LoadingFinishEnd>(DidFinishLoading) ;
	}

	void OnDisable() {
		if (Singleton<EventManager>.Instance != null) {
			Singleton<EventManager>.Instance.RemoveListener<LoadingFinishEnd>(DidFinishLoading) ;
		}
	}

	void DidFinishLoading(LoadingFinishEnd loadingEnd) {
		Singleton<TutorialManager>.Instance.LoadEnterShop() ;
	}

}
