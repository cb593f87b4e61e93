/*
 * Shows the easter-egg count and slides the panel in and out along x. A count change updates the
 * text and bounces. A press slides the panel to shownLocation at once. When the particle is gone,
 * it waits one second and slides to hiddenLocation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BitStrap;
using Bribedex;
using TalnoRa.Constants;

public class EventDropPanel : MonoBehaviour, IEasterEggDelegate
{
	[SerializeField]
	private Text eventDropText;

	[SerializeField]
	private JellyBouncer bouncer;

	[SerializeField]
	private Transform hiddenLocation;
	[SerializeField]
	private Transform shownLocation;

	private Coroutine eggPanelRoutine;

	void OnEnable()
	{
		EventManager.Instance.AddListener<EasterEggChangeEvent> (DidEarnEasterEggs);
		EventManager.Instance.AddListener<EasterEggPressEvent> (EasterEggWasPressed);
		EventManager.Instance.AddListener<EasterEggParticleGoneEvent> (EasterEggParticleIsGone);
	}

	void OnDisable()
	{
		if (EventManager.Instance != null) {
			EventManager.Instance.RemoveListener<EasterEggChangeEvent> (DidEarnEasterEggs);
			EventManager.Instance.RemoveListener<EasterEggPressEvent> (EasterEggWasPressed);
			EventManager.Instance.RemoveListener<EasterEggParticleGoneEvent> (EasterEggParticleIsGone);
		}
	}

	private void DidEarnEasterEggs(EasterEggChangeEvent eggEvent)
	{
		int easterEggs = eggEvent.easterEggs;

		eventDropText.text = string.Empty + easterEggs;

		bouncer.Bounce ();
	}

	private void EasterEggWasPressed(EasterEggPressEvent eggEvent)
	{
		// This stops every coroutine on this behaviour, so a slide already running, including the
		// delayed hide, cannot fight the new one.
		StopAllCoroutines ();		
		eggPanelRoutine = StartCoroutine (ShowPanel (true));
	}

	private void EasterEggParticleIsGone(EasterEggParticleGoneEvent eggEvent)
	{
		StopAllCoroutines ();
		eggPanelRoutine = StartCoroutine (ShowPanel (false));
	}

	public IEnumerator ShowPanel(bool show)
	{
		if (!show) {
			// Only hiding waits, leaving the panel visible for a second after the particle
			// disappears.
			yield return new WaitForSeconds (1.0f);
		}

		float currentTime = 0;
		float targetTime = 0.5f;

		// The start is the current position, so a slide interrupted midway continues from where it
		// stopped.
		Vector3 origPosition = new Vector3 (transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
		Vector3 targetPosition;

		if (show) {			
			targetPosition = shownLocation.localPosition;
		} else {
			targetPosition = hiddenLocation.localPosition;
		}

		while (currentTime < targetTime) {
			currentTime += Time.deltaTime;
			// Moves only x linearly over 0.5 s and keeps the starting y and z. Halfway through, x
			// is at the midpoint.
			transform.localPosition = new Vector3 (
				origPosition.x + (currentTime / targetTime) * (targetPosition.x - origPosition.x),
				origPosition.y, 
				origPosition.z);
			yield return null;
		}

		// Snaps to the full target, including its y and z, and corrects any overshoot from the
		// last frame's time exceeding 0.5 s.
		transform.localPosition = targetPosition;
	}

	public void EasterEggPressed() {		
	}

	public void EasterEggGone() {
	}
}
