using UnityEngine;

namespace Lanretor.Touch
{
	/// <summary>
	/// Follows the pointer from a touch on its collider until release, then is offered to the
	/// drop area under the pointer: the smallest, when several hold the pointer, which is lit while
	/// it would take the drop. Refused there, left anywhere else, or over the area it already lies
	/// in, it goes back to where it was picked up.
	/// </summary>
	public class Draggable : MonoBehaviour
	{
		public IDraggable dragDelegate;
		public IDraggableDelegate draggableDelegate;
		public bool isDraggable = true;
		public string category;

		private bool isDragging;
		private Vector3 startLocalPosition;
		private DropArea selectedArea;

		/// <summary>
		/// The drop area this draggable was last dropped on.
		/// </summary>
		internal DropArea Area { get; set; }

		public void OnMouseDown() {
			if (isDragging || !isDraggable || !TouchManager.AllowCategoryTouch(category)) {
				return;
			}
			isDragging = true;
			startLocalPosition = transform.localPosition;
			FollowPointer();

			if (dragDelegate != null) {
				dragDelegate.DidBeginDrag(this);
			}
		}

		public void OnMouseDrag() {
			if (!isDragging) {
				return;
			}
			FollowPointer();

			DropArea area = AreaUnderPointer();
			if (area != null && !area.ShouldAllowDrop(this)) {
				area = null;
			}
			if (area != selectedArea) {
				if (selectedArea != null) {
					selectedArea.Deselect();
				}
				selectedArea = area;
				if (selectedArea != null) {
					selectedArea.Select();
				}
			}
		}

		public void OnMouseUp() {
			if (!isDragging) {
				return;
			}
			isDragging = false;
			FollowPointer();

			if (selectedArea != null) {
				selectedArea.Deselect();
				selectedArea = null;
			}

			bool didDrop = AttemptDropOnArea(AreaUnderPointer());
			if (!didDrop) {
				transform.localPosition = startLocalPosition;
			}

			IDraggableDelegate owner = draggableDelegate;
			if (dragDelegate != null) {
				dragDelegate.DidEndDrag(this, didDrop);
			}
			if (owner != null) {
				if (didDrop) {
					owner.DidDrop(this);
				} else {
					owner.DidFailDrop(this);
				}
			}
		}

		/// <summary>
		/// Drops this on the area if its delegate allows it: the area it lay in before gets
		/// DidRemove, then the new one DidDrop. A null area, or one that refuses, changes nothing.
		/// </summary>
		public bool AttemptDropOnArea(DropArea area) {
			if (area == null || !area.ShouldAllowDrop(this)) {
				return false;
			}
			area.Drop(this);
			return true;
		}

		private void FollowPointer() {
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			transform.position = new Vector3(point.x, point.y, transform.position.z);
		}

		private DropArea AreaUnderPointer() {
			Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			DropArea best = null;
			foreach (DropArea area in FindObjectsOfType<DropArea>()) {
				if (area == Area || area.transform.IsChildOf(transform) || !area.IsActive || !area.ContainsPoint(point)) {
					continue;
				}
				if (best == null || area.Size < best.Size) {
					best = area;
				}
			}
			return best;
		}
	}
}
