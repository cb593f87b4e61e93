/*
 * A draggable rune that shows the sprite and particle effect of its RuneData. While it is dragged,
 * it loops its drag sound and raises tutorial events. When cast, it hides itself and notifies
 * cupTarget. SetRuneData must run before any drag or cast, since both read _data, and cupTarget
 * must be set before CastRune.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Touch;
using Bribedex;

[RequireComponent(typeof(Draggable))]
public class Rune : MonoBehaviour, IDraggable {
  [SerializeField] SpriteRenderer image;
  [SerializeField] AudioSource audioSource;
  public ServingCup cupTarget;
  RuneData _data;
  GameObject draggableEffect;
  Draggable draggable;

  void Awake() {
    this.draggable = GetComponent<Draggable>();
    this.draggable.dragDelegate = this;
  }

  public RuneData RuneData {
    get { return this._data; }
  }

  public void SetRuneData(RuneData data) {
    this._data = data;
    this.image.sprite = data.Sprite;
    // The sprite and every particle renderer of the effect get the same sorting order, 360, so the
    // effect draws at the rune's layer order.
    this.image.sortingOrder = 360;
    this.draggableEffect = Instantiate(data.spriteEffect);
    this.draggableEffect.transform.SetParent(transform);
    this.draggableEffect.transform.localPosition = Vector3.zero;
    List<ParticleSystem> particleSystems = draggableEffect.GetComponent<RuneEffect>().particleSystems;
    List<ParticleSystemRenderer> renderers = new List<ParticleSystemRenderer>();
    foreach (ParticleSystem system in particleSystems) {
      renderers.Add(system.GetComponent<ParticleSystemRenderer>());
    }
    for (int i = 0; i < renderers.Count; i++) {
      renderers[i].sortingOrder = 360;
    }
  }

  public void CastRune() {
    // The rune is hidden with zero alpha and can no longer be dragged, but it is not destroyed, so
    // the coroutine below still runs on it.
    this.draggableEffect.SetActive(false);
    Color imageColor = this.image.color;
    imageColor.a = 0;
    this.image.color = imageColor;

    this.draggable.isDraggable = false;
    StartCoroutine(AnimationRoutine());
  }

  IEnumerator AnimationRoutine() {
    // The cup gets OnRune at once and DidApplyRune after the half-second wait that follows the
    // drop sound.
    this.OnRuneApply();
    this.audioSource.clip = this._data.dropAudio;
    AudioManager.PlaySFX(this.audioSource);
    yield return new WaitForSeconds(0.5f);
    this.DidApplyRune();
  }

  void OnRuneApply() {
    this.cupTarget.OnRune(this);
  }

  void DidApplyRune() {
    this.cupTarget.DidApplyRune(this);
  }

  // IDRAGGABLE
  public void DidBeginDrag(Draggable draggable) {
    // The rune is scaled to 110% while held, and DidEndDrag sets it back to 1.
    transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
    Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("RUNE_BEGIN_DRAG"));
    Debug.Log("ADD ON BEGIN DRAG");
    this.audioSource.clip = this._data.dragAudio;
    this.audioSource.loop = true;
    AudioManager.PlayAudioSource(this.audioSource);
  }

  public void DidEndDrag(Draggable draggable, bool didDrop) {
    transform.localScale = Vector3.one;
    if (didDrop) {
      Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("RUNE_SUCCESS_DROP"));
    }
    else {
      Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("RUNE_FAIL_DROP"));
    }
  }
}
