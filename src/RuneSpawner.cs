/*
 * A tappable spawner that creates a Rune under the pointer and hands it the spawner's RuneData. It
 * forwards the mouse press, drag and release to the rune's Draggable and acts as that Draggable's
 * drop delegate. currentRune and runeDraggable are static, so across all spawners only one rune
 * can be held at a time. A successful drop starts a cooldown that shows the inactive sprite for
 * _cooldown seconds, and a failed drop destroys the rune. SetRuneDetail must come before the level
 * setters, which read runeDetail.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Touch;
using Lanretor.AssetLoader;

public class RuneSpawner : MonoBehaviour, IDraggableDelegate {
  public GameObject runePrefab;
  [SerializeField] SpriteRenderer runeImage;
  Vector3 screenPoint;
  static GameObject currentRune;
  static Draggable runeDraggable;
  bool _isReady = true;
  public bool canMake = true;
  public string category;
  [SerializeField] AudioSource audioSource;
  [SerializeField] AudioClip pickAudio;
  [SerializeField] AudioClip refreshAudio;

  /// <summary>
  /// Levels start at -1, so the first call with any real level applies. Repeating the same level
  /// does nothing.
  /// </summary>
  int _priceLevel = -1;
  float _price;
  int _cooldownLevel = -1;
  float _cooldown;
  public Coroutine cooldownRoutine;

  RuneDetail runeDetail;
  RuneData runeData;
  Sprite runeActiveSprite;
  Sprite runeInactiveSprite;
  Sprite draggableSprite;
  ParticleSystem spawnerParticleSystem;

  public void SetPriceLevel(int level) {
    if (this._priceLevel != level) {
      this._priceLevel = level;
      this._price = this.runeDetail.price.GetFloatForLevel(level);
      // runeData, the sprites and the spawner effect are built only once this bundle finishes
      // loading in DidLoadBundle.
      AssetLoader.Instance.LoadAssetBundle(this.runeDetail.runeSprites.assetBundleName, DidLoadBundle);
    }
  }

  public void SetCooldownLevel(int level) {
    if (this._cooldownLevel != level) {
      this._cooldownLevel = level;
      this._cooldown = this.runeDetail.restockTime.GetFloatForLevel(level);
    }
  }

  public void SetRuneDetail(RuneDetail detail) {
    this.runeDetail = detail;
  }

  public void DidLoadBundle(string bundlename) {
    string activeSpriteName = this.runeDetail.runeSprites.AssetNameForKey("rune_icon_active");
    string inactiveSpriteName = this.runeDetail.runeSprites.AssetNameForKey("rune_icon_inactive");
    string draggableSpriteName = this.runeDetail.runeSprites.AssetNameForKey("rune_draggable");

    this.runeActiveSprite = AssetLoader.Instance.ObjectForKey<Sprite>(activeSpriteName, typeof(Sprite));
    this.runeInactiveSprite = AssetLoader.Instance.ObjectForKey<Sprite>(inactiveSpriteName, typeof(Sprite));
    this.draggableSprite = AssetLoader.Instance.ObjectForKey<Sprite>(draggableSpriteName, typeof(Sprite));
    this.runeImage.sprite = this.runeActiveSprite;
    // A reload replaces the previous spawner effect rather than adding a second one.
    if (this.spawnerParticleSystem != null) {
      Destroy(this.spawnerParticleSystem.gameObject);
    }
    GameObject spawnerParticleSys = Instantiate(this.runeDetail.spawnerEffect);
    spawnerParticleSys.transform.SetParent(transform);
    spawnerParticleSys.transform.localPosition = Vector3.zero;

    this.spawnerParticleSystem = spawnerParticleSys.GetComponent<ParticleSystem>();
    this.spawnerParticleSystem.Play();
    // The rune data is made with the current price level, so a later SetPriceLevel rebuilds it
    // through another bundle load.
    this.runeData = this.runeDetail.RuneDataIngame(this.draggableSprite, this._priceLevel);
  }

  void OnMouseDown() {
    // A new rune needs no rune held by any spawner, a ready spawner that may make runes, and
    // touches allowed for this category.
    if (currentRune == null && canMake && _isReady && TouchManager.AllowCategoryTouch(category)) {
      screenPoint = Camera.main.WorldToScreenPoint(this.gameObject.transform.position);
      // screenPoint.z keeps the spawner's distance from the camera, so the rune appears under the
      // pointer at the spawner's depth.
      Vector3 mousePosition = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
      currentRune = GameObject.Instantiate(runePrefab, mousePosition, Quaternion.identity);
      Rune rune = currentRune.GetComponent<Rune>();
      rune.SetRuneData(this.runeData);
      runeDraggable = currentRune.GetComponent<Draggable>();
      runeDraggable.isDraggable = true;
      runeDraggable.draggableDelegate = this;
      // Unity sends the later drag and release to the object that got the press, which is this
      // spawner, so the spawner forwards all three events to the new rune's Draggable.
      runeDraggable.OnMouseDown();
      this.audioSource.clip = this.pickAudio;
      AudioManager.PlaySFX(this.audioSource);
    }
    else {
      currentRune = null;
    }
  }

  void OnMouseDrag() {
    if (currentRune != null && canMake && TouchManager.AllowCategoryTouch(category) && runeDraggable != null) {
      runeDraggable.OnMouseDrag();
    }
  }

  void OnMouseUp() {
    if (currentRune != null && canMake && TouchManager.AllowCategoryTouch(category) && runeDraggable != null) {
      runeDraggable.OnMouseUp();
    }
  }

  IEnumerator Cooldown() {
    this.runeImage.sprite = this.runeInactiveSprite;
    spawnerParticleSystem.Stop();
    // Children tagged ClearParticles also lose their live particles instead of only stopping.
    foreach (Transform child in spawnerParticleSystem.transform) {
      if (child.CompareTag("ClearParticles")) {
        child.GetComponent<ParticleSystem>().Clear();
      }
    }

    yield return new WaitForSeconds(this._cooldown);
    // This stays null whenever no cooldown is running.
    this.cooldownRoutine = null;
    this.runeImage.sprite = this.runeActiveSprite;
    this.spawnerParticleSystem.Play();
    this.audioSource.clip = this.refreshAudio;
    AudioManager.PlaySFX(this.audioSource);
    this._isReady = true;
  }

  public void DidDrop(Draggable draggable) {
    currentRune = null;
    runeDraggable = null;
    draggable.draggableDelegate = null;
    // Only a ready spawner starts a cooldown, so repeated drops cannot stack coroutines.
    if (this._isReady) {
      this._isReady = false;
      this.cooldownRoutine = StartCoroutine(this.Cooldown());
    }
  }

  public void DidFailDrop(Draggable draggable) {
    currentRune = null;
    runeDraggable = null;
    draggable.draggableDelegate = null;
    Destroy(draggable.gameObject);
  }
}
