using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The day clock on the game HUD. It shows the fraction of the day left that each TimeChangeEvent
/// carries, from 1 at the start down to 0.
/// </summary>
public class TimePanel : MonoBehaviour {

	[SerializeField]
	private Image timeFill;

	private Coroutine showRoutine;

	void OnEnable() {
		EventManager.Instance.AddListener<TimeChangeEvent>(DidChangeTime);
	}

	void OnDisable() {
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<TimeChangeEvent>(DidChangeTime);
		}
	}

	/// <summary>
	/// Fills the clock from the given fraction up to a full day over duration seconds of real time,
	/// so it fills while the frame slides in even when the game is paused.
	/// </summary>
	public Coroutine ShowRoutine(float from, float duration) {
		if (showRoutine != null) {
			StopCoroutine(showRoutine);
		}
		showRoutine = StartCoroutine(FillRoutine(from, duration));
		return showRoutine;
	}

	private IEnumerator FillRoutine(float from, float duration) {
		float time = 0f;
		while (time < duration) {
			timeFill.fillAmount = Mathf.Lerp(from, 1f, time / duration);
			time += Time.unscaledDeltaTime;
			yield return null;
		}
		timeFill.fillAmount = 1f;
		showRoutine = null;
	}

	private void DidChangeTime(TimeChangeEvent timeEvent) {
		// The running clock takes over from the show animation.
		if (showRoutine != null) {
			StopCoroutine(showRoutine);
			showRoutine = null;
		}
		timeFill.fillAmount = timeEvent.time;
	}
}
