/*
 * Carries the data and sprite of an add-on the player drags, and reacts to that drag. Awake makes
 * this object the Draggable's drag delegate, so DidBeginDrag and DidEndDrag reach it. While the
 * add-on is held it is scaled up to 1.1. A tutorial condition event marks the start, a drop or a
 * failed drop.
 */
using UnityEngine;
using Lanretor.Touch;

/// <summary>
/// A condiment or garnish being dragged from its container onto a drink or a snack.
/// </summary>
[RequireComponent(typeof(Draggable))]
public class AddOn : MonoBehaviour, IDraggable
{
	[SerializeField]
	private SpriteRenderer spriteRenderer;

	private AddOnData addOnData;

	public AddOnData AddOnData {
		get { return addOnData; }
	}

	void Awake() {
		GetComponent<Draggable>().dragDelegate = this;
	}

	public void SetAddOnData(AddOnData data, Sprite sprite) {
		addOnData = data;
		spriteRenderer.sprite = sprite;
		// Sorting order 360 draws the add-on above sprites with lower orders.
		spriteRenderer.sortingOrder = 360;
	}

	public void DidBeginDrag(Draggable draggable) {
		transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("ADDON_BEGIN_DRAG"));
	}

	public void DidEndDrag(Draggable draggable, bool didDrop) {
		transform.localScale = Vector3.one;
		if (didDrop) {
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("ADDON_SUCCESS_DROP"));
		} else {
			Bribedex.Singleton<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("ADDON_FAIL_DROP"));
		}
	}
}
