/*
 * Holds the data and sprite of one booster the player drags. The Draggable on the same object
 * reports drag start and end back here. The booster is scaled up while held, and tutorial events
 * are raised for drag start, a successful drop and a failed drop.
 */
using UnityEngine;
using Lanretor.Touch;
using Bribedex;
using UnityEngine.EventSystems;

public class Booster : MonoBehaviour, IDraggable {

    BoosterData boosterData;
    public BoosterData BoosterData {
        get {
            return boosterData;
        }
    }

    Draggable draggable;

    [SerializeField]
    SpriteRenderer spriteRenderer;

    void Awake() {
        draggable = GetComponent<Draggable>();
        // Registers this component as the drag delegate, so the Draggable calls DidBeginDrag and
        // DidEndDrag on it.
        draggable.dragDelegate = this;
    }

    public void SetBoosterData(BoosterData data) {
        boosterData = data;
    }

    public void SetSprite(Sprite sprite) {
        spriteRenderer.sprite = sprite;
        // A fixed order of 360 draws the booster above BoosterMaker's layers, which sit at 180 to
        // 182 for posIndex 0.
        spriteRenderer.sortingOrder = 360;
    }

    #region IDraggable implementation

    public void DidBeginDrag(Draggable draggable) {
        transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
        Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("BOOSTER_BEGIN_DRAG"));
		Debug.Log("BOOSTER ON BEGIN DRAG");
    }
    
    public void DidEndDrag(Draggable draggable, bool didDrop) {
        transform.localScale = UnityEngine.Vector3.one;
        if(didDrop) {
            Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("BOOSTER_SUCCESS_DROP"));
        }
        else {
            Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("BOOSTER_FAIL_DROP"));
        }
    }

    #endregion
}
