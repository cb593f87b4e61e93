/*
 * Hands out a limited number of boosters by tap and drag. OnMouseDown spawns a Booster from the
 * prefab at the pointer and fills it with data and a thumbnail from the current BoosterDetail. The
 * press and later mouse events are then forwarded to that booster's Draggable, with this maker as
 * its delegate. A successful drop lowers the quantity and refreshes the fill sprite; a failed drop
 * destroys the spawned booster. SetBoosterDetail has to run before touches or quantity changes,
 * because detail supplies both the booster data and the fill sprites.
 */
using UnityEngine;
using Bribedex;
using System;
using Lanretor.Touch;
using Lanretor.AssetLoader;

public class BoosterMaker : MonoBehaviour, IDraggableDelegate {
    public GameObject boosterPrefab;
    string boosterKey;
    BoosterDetail detail;

    [SerializeField]
    SpriteRenderer boosterImage;

    [SerializeField]
    SpriteRenderer containerImage;

    // What actually fills the booster
    [SerializeField]
    SpriteRenderer gemRenderer;

    [SerializeField]
    ParticleSystem sparkleParticle;

    Vector3 screenPoint;
    /// <summary>
    /// Static, so it is shared by every maker. A press spawns a booster only while it is null, and
    /// a press that cannot spawn resets it to null.
    /// </summary>
    static GameObject booster;

    public int posIndex;
    [SerializeField]
    int currentQuantity;

    FillLevel currentLevel;
    public BoosterBag bag;

    [SerializeField]
    AudioSource audioSource;

    [SerializeField]
    AudioClip emptyAudio;

    public bool canMake = true;
    public string category;

    Draggable boosterDraggable;

    public void SetBoosterDetail(BoosterDetail detail) {
        this.detail = detail;
        boosterKey = detail.key;

        // Set up BG color based on color in bag.
        Sprite bagSprite = AssetLoader.Instance.ObjectForKey<Sprite>(bag.bagSprite, typeof(Sprite));
        // Each position index gets its own band of 20 sorting orders: the container at the base,
        // the fill one above and the sparkles two above. For example, posIndex 2 gives 220, 221
        // and 222.
        containerImage.sortingOrder = 180 + 20 * posIndex;
        containerImage.sprite = bagSprite;

        // Set up fill level - managed by setquantity
        gemRenderer.sortingOrder = 180 + 20 * posIndex + 1;

        // Set-up sparkles
        ParticleSystemRenderer parts = sparkleParticle.GetComponent<ParticleSystemRenderer>();
        parts.sortingOrder = 180 + 20 * posIndex + 2;


    }

    #region Mouse States
    void OnMouseDown() {
        if(booster == null && currentQuantity > 0 && canMake && TouchManager.AllowTouches && TouchManager.AllowCategoryTouch(category)) {
            // Stores the maker's screen depth so the pointer maps to world space at that depth;
            // OnMouseDrag reuses this z.
            screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
            Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint);
            booster = Instantiate(boosterPrefab, curPosition, Quaternion.identity) as GameObject;
            Booster boost = booster.GetComponent<Booster>();
            boost.SetBoosterData(detail.BoosterData());
            boost.SetSprite(AssetLoader.Instance.ObjectForKey<Sprite>(detail.thumbnail.assetName, typeof(Sprite)));

            boosterDraggable = booster.GetComponent<Draggable>();
            boosterDraggable.isDraggable = true;
            boosterDraggable.draggableDelegate = this;
            // Forwarding the press starts the Draggable's own drag handling, which later calls
            // DidDrop or DidFailDrop on this maker.
            boosterDraggable.OnMouseDown();
        }
        else {
            booster = null;
        }
    }

    void OnMouseDrag() {
        if(booster != null && canMake && TouchManager.AllowTouches && TouchManager.AllowCategoryTouch(category)) {
            Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint);
            booster.transform.position = curPosition;
            boosterDraggable.OnMouseDrag();
        }
    }

    void OnMouseUp() {
        if(booster != null && canMake && TouchManager.AllowTouches && TouchManager.AllowCategoryTouch(category)) {
            boosterDraggable.OnMouseUp();
        }
    }
    #endregion

    #region Quantity Control
    /// <summary>
    /// Only raises the quantity; a minimum at or below the current amount changes nothing.
    /// </summary>
    public void SetMinimumFill(int minimumFill) {
        if(minimumFill > currentQuantity) {
            currentQuantity = minimumFill;
            SetQuantity(minimumFill);
        }
    }
    public int GetQuantity() {
        return currentQuantity;
    }

    public void SetQuantity(int quantity) {
        currentQuantity = quantity;
        UpdateFillGraphic();
        CheckIfEmpty(false);
    }

    void UpdateFillGraphic() {
        FillLevel level;
        // Above 100 is Full, 11 to 100 is Half, 1 to 10 is NearEmpty, and 0 or less is Empty. For
        // example, 50 gives Half.
        if(currentQuantity > 100) {
            level = FillLevel.Full;
        }
        else if(currentQuantity > 10) {
            level = FillLevel.Half;
        }
        else if(currentQuantity > 0) {
            level = FillLevel.NearEmpty;
        }
        else {
            level = FillLevel.Empty;
        }

        // Only update if graphic needs to be changed
        if(level != currentLevel || gemRenderer.sprite == null) {
            currentLevel = level;
            string gemKey = detail.AssetForLevel(level);
            Sprite gemSprite = AssetLoader.Instance.ObjectForKey<Sprite>(gemKey, typeof(Sprite));
            gemRenderer.sprite = gemSprite;
        }

        if(currentQuantity == 0) {
            sparkleParticle.gameObject.SetActive(false);
        }

    }

    void CheckIfEmpty(bool justEmptied) {
        // The sound plays only when justEmptied is true. SetQuantity(0) stays silent; only a drop
        // that reaches zero plays it.
        if(currentQuantity == 0 && justEmptied) {
            audioSource.clip = emptyAudio;
            AudioManager.PlaySFX(audioSource);
        }
    }
    #endregion


    #region IDraggableDelegate implementation
    public void DidDrop(Lanretor.Touch.Draggable draggable) {
        currentQuantity--;
        UpdateFillGraphic();
        CheckIfEmpty(true);
    }

    public void DidFailDrop(Lanretor.Touch.Draggable draggable) {
        boosterDraggable = null;
        // Clears both links to the spawned booster before destroying it.
        draggable.draggableDelegate = null;
        Destroy(booster);
    }
    #endregion

}
