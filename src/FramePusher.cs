/*
 * Instantiates each configured frame prefab and shows it through PPFrameManager when this object
 * is enabled. If the manager is loading at that moment, the push waits until loading finishes.
 */
using UnityEngine;

public class FramePusher : MonoBehaviour 
{
	[SerializeField]
	private GameObject[] frames;

	/// <summary>
	/// Set when a LoadingFinishEnd listener was added, so OnDisable only removes a listener this
	/// object registered.
	/// </summary>
	private bool OnEnableSet;

	private void OnEnable()
	{
		// While the manager is loading, pushing waits for LoadingFinishEnd.
		if (PPFrameManager.Instance != null && PPFrameManager.Instance.IsLoading) {
			EventManager.Instance.AddListenerOnce<LoadingFinishEnd> (PushFramePrefab);
			OnEnableSet = true;
		} else {
			PushFramePrefab (null);
		}
	}
	private void OnDisable () {
		if (OnEnableSet && PPFrameManager.Instance != null && EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<LoadingFinishEnd> (PushFramePrefab);
		}
	}

	private void PushFramePrefab (LoadingFinishEnd finishEvent)
	{
		foreach ( var prefab in frames ) {
			var newFrame = GameObject.Instantiate (prefab);
			var frame = newFrame.GetComponent<Lanretor.UI.Frame> ();
			PPFrameManager.Instance.Show ( frame, true);
		}
	}
}
