/*
 * Hands out add-ons one at a time from a container with limited stock. A press spawns an AddOn at
 * the pointer and passes this press, and the drag and release that follow, to the add-on's
 * Draggable. The Draggable reports back through DidDrop or DidFailDrop, and only a successful drop
 * uses a unit. A press on an empty container starts Restock instead, which charges the cost at
 * once and refills after the delay. SetAddOnDetail must run before any press or fill update,
 * because they read detail.
 */
using UnityEngine;
using Lanretor.Touch;
using Lanretor.AssetLoader;

/// <summary>
/// A condiment or garnish container the player drags add-ons out of, one unit per successful
/// drop. Tapping it when empty pays the restock cost and fills it to capacity after the restock
/// time.
/// </summary>
public class AddOnMaker : MonoBehaviour, IDraggableDelegate
{
	public GameObject addOnPrefab;
	public string category;

	[SerializeField]
	private SpriteRenderer containerImage;
	[SerializeField]
	private SpriteRenderer fillImage;
	[SerializeField]
	private BoxCollider2D touchArea;
	[SerializeField]
	private AudioSource audioSource;
	[SerializeField]
	private AudioClip emptyAudio;

	private AddOnDetail detail;
	private int capacity;
	private int currentQuantity;
	private Coroutine restockRoutine;
	/// <summary>
	/// Non-null while an add-on from this container is carried, which blocks a second spawn until
	/// that drag ends.
	/// </summary>
	private GameObject addOn;
	private Draggable addOnDraggable;

	public void SetAddOnDetail(AddOnDetail detail) {
		this.detail = detail;
		// Capacity is rounded from a float parameter, and a new detail starts full; for example,
		// 5.6 gives 6 units.
		capacity = Mathf.RoundToInt(detail.parameters.capacity);
		currentQuantity = capacity;

		containerImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(detail.containerDesign.assetName, typeof(Sprite));
		touchArea.offset = detail.colliderOffset;
		touchArea.size = detail.colliderSize;
		UpdateFillGraphic();
	}

	/// <summary>
	/// Units taken since the last restock; 0 while a restock is running, as it ends full.
	/// </summary>
	public int UsedAmount() {
		if (restockRoutine != null) {
			return 0;
		}
		return capacity - currentQuantity;
	}

	public void SetUsedAmount(int used) {
		// The clamp keeps the stock in range: with capacity 6, a used amount of 8 gives 0 and a
		// used amount of -2 gives 6.
		currentQuantity = Mathf.Clamp(capacity - used, 0, capacity);
		UpdateFillGraphic();
	}

	void OnMouseDown() {
		if (restockRoutine != null || addOn != null || !TouchManager.AllowCategoryTouch(category)) {
			return;
		}
		if (currentQuantity <= 0) {
			restockRoutine = StartCoroutine(Restock());
			return;
		}

		Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		addOn = Instantiate(addOnPrefab, new Vector3(position.x, position.y, transform.position.z), Quaternion.identity);
		Sprite thumbnail = AssetLoader.Instance.ObjectForKey<Sprite>(detail.thumbnail.assetName, typeof(Sprite));
		addOn.GetComponent<AddOn>().SetAddOnData(detail.Data(), thumbnail);

		addOnDraggable = addOn.GetComponent<Draggable>();
		addOnDraggable.isDraggable = true;
		addOnDraggable.draggableDelegate = this;
		addOnDraggable.OnMouseDown();
	}

	void OnMouseDrag() {
		if (addOnDraggable != null) {
			addOnDraggable.OnMouseDrag();
		}
	}

	void OnMouseUp() {
		if (addOnDraggable != null) {
			addOnDraggable.OnMouseUp();
		}
	}

	public void DidDrop(Draggable draggable) {
		draggable.draggableDelegate = null;
		addOn = null;
		addOnDraggable = null;

		currentQuantity--;
		UpdateFillGraphic();
		// The sound plays only on the drop that takes the last unit.
		if (currentQuantity == 0) {
			audioSource.clip = emptyAudio;
			AudioManager.PlaySFX(audioSource);
		}
	}

	public void DidFailDrop(Draggable draggable) {
		draggable.draggableDelegate = null;
		addOn = null;
		addOnDraggable = null;
		// A failed drop uses no stock, and the spawned add-on is destroyed.
		Destroy(draggable.gameObject);
	}

	private System.Collections.IEnumerator Restock() {
		float cost = detail.parameters.restockCost;
		GameObject.FindGameObjectWithTag("ExpenseSpriter").GetComponent<ExpenseSpriter>().MakeExpense("-" + cost, transform.position + new Vector3(0f, 0.3f, 0f));
		GameManager.Instance.Spend(cost);

		yield return new WaitForSeconds(detail.parameters.restockTime);

		currentQuantity = capacity;
		UpdateFillGraphic();
		// Cleared last, so presses are ignored for the whole restock time.
		restockRoutine = null;
	}

	/// <summary>
	/// Above 0.7 of capacity shows full, above 0.4 half, above 0 nearly empty, else empty.
	/// </summary>
	private void UpdateFillGraphic() {
		// Example: capacity 10 with 5 left gives 0.5, the Half sprite. With 7 left it gives 0.7,
		// which is still Half because the tests are strict.
		float fraction = capacity > 0 ? (float)currentQuantity / capacity : 0f;
		FillLevel level;
		if (fraction > 0.7f) {
			level = FillLevel.Full;
		} else if (fraction > 0.4f) {
			level = FillLevel.Half;
		} else if (fraction > 0f) {
			level = FillLevel.NearEmpty;
		} else {
			level = FillLevel.Empty;
		}
		fillImage.sprite = AssetLoader.Instance.ObjectForKey<Sprite>(detail.AssetForLevel(level), typeof(Sprite));
	}
}
