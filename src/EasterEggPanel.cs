/*
 * Keeps an easter egg counter label in step with change events and bounces it on each update. It
 * also slides this panel between a hidden spot and a shown spot. A press event slides the panel in
 * at once, while a particle-gone event waits one second and then slides it out. Each event stops
 * any running slide first, so the new slide starts from wherever the panel is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EasterEggPanel : MonoBehaviour, IEasterEggDelegate {

  [SerializeField]
  private Text easterEggText;
  [SerializeField]
  private JellyBouncer bouncer;
  [SerializeField]
  private Transform hiddenLocation;
  [SerializeField]
  private Transform shownLocation;
  private Coroutine eggPanelRoutine = null;

  void OnEnable() {
    EventManager.Instance.AddListener<EasterEggChangeEvent>(DidEarnEasterEggs);
    EventManager.Instance.AddListener<EasterEggPressEvent>(EasterEggWasPressed);
    EventManager.Instance.AddListener<EasterEggParticleGoneEvent>(EasterEggParticleIsGone);
  }

  void OnDisable() {
    // Listeners are removed only while the event manager instance still exists.
    if (EventManager.Instance != null) {
      EventManager.Instance.RemoveListener<EasterEggChangeEvent>(DidEarnEasterEggs);
      EventManager.Instance.RemoveListener<EasterEggPressEvent>(EasterEggWasPressed);
      EventManager.Instance.RemoveListener<EasterEggParticleGoneEvent>(EasterEggParticleIsGone);
    }
  }

  private void DidEarnEasterEggs(EasterEggChangeEvent eggEvent) {
    int newAmount = eggEvent.easterEggs;
    // The count is shown as plain decimal text.
    easterEggText.text = "" + newAmount;

    bouncer.Bounce();
  }

  private void EasterEggWasPressed(EasterEggPressEvent eggEvent) {
    StopAllCoroutines();

    eggPanelRoutine = StartCoroutine(ShowPanel(true));
  }
  
  private void EasterEggParticleIsGone(EasterEggParticleGoneEvent eggEvent) {
    StopAllCoroutines();

    eggPanelRoutine = StartCoroutine(ShowPanel(false));
  }
  
  public IEnumerator ShowPanel(bool show) {
    if (!show) {
      yield return new WaitForSeconds(1f);
    }

    float currentTime = 0f;
    float targetTime = 0.5f;

    // The start position is captured once, so the slide below always measures from a fixed origin.
    Vector3 origPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z);
    Vector3 targetPosition;
    if (show) {
      targetPosition = shownLocation.localPosition;
    } else {
      targetPosition = hiddenLocation.localPosition;
    }

    while (currentTime < targetTime) {
      currentTime += Time.deltaTime;
      // Only x moves, over 0.5 seconds; for example, after 0.25 seconds x is halfway from origin
      // to target, while y and z stay as they were.
      transform.localPosition = new Vector3(origPosition.x + currentTime / targetTime * (targetPosition.x - origPosition.x), origPosition.y, origPosition.z);
      yield return null;
    }
    // Snaps to the exact target, including its y and z.
    transform.localPosition = targetPosition;
  }

  public void EasterEggPressed() {
    
  }

  public void EasterEggGone() {
    
  }
}
